/*
 * Fills a per-level stats panel from the static level data and the local save data. Best time
 * starts out as the local time, and a later highscore reply may replace it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelStatsLabel : WorldspaceUI<LevelStatsLabel>
{
    public Text levelNameValue;
    public Text completionTimeValue;
    public Text bestTimeValue;
    public Text beatPrecisionValue;
    public Text deathsValue;

    private string levelId;

    public static LevelStatsLabel Show(string levelId, Transform followTransform, Vector3 positionOffset)
    {
        LevelData levelData = LevelDataHandler.GetLevelData(levelId);

        if (levelData == null)
        {
            Debug.LogErrorFormat("No LevelData found for id: {0}", levelId);
            return null;
        }

        LevelSaveData levelSaveData = SaveDataHandler.GetLevelSaveData(levelId);

        // With no save data the method returns before Open, so no label is created.
        if (levelSaveData == null)
        {
            Debug.LogFormat("No LevelSaveData found for id: {0}", levelId);
            return null;
        }

        LevelStatsLabel label = Open();

        label.levelId = levelId;
        label.followTransform = followTransform;
        label.positionOffset = positionOffset;

        label.levelNameValue.text = levelData.name;

        // Seconds are cut to whole seconds and shown as m:ss. For example, 125.7 s becomes "2:05".
        // A level not beaten yet still holds infinity and shows "???".
        label.completionTimeValue.text = float.IsInfinity(levelSaveData.completionTime) ? "???" : string.Format("{0}:{1:00}", (int)levelSaveData.completionTime / 60, (int)levelSaveData.completionTime % 60);
        // The local time is only a placeholder until UpdateHighscoreLabel runs.
        label.bestTimeValue.text = label.completionTimeValue.text;

        // The average is truncated to a whole percent, so 0.876 shows "87%".
        label.beatPrecisionValue.text = (int)(levelSaveData.beatPrecisionAverage * 100) + "%";
        // int.MaxValue marks a level with no death count yet and shows "???".
        label.deathsValue.text = levelSaveData.totalNumberOfDeaths == int.MaxValue ? "???" : string.Format("{0}", levelSaveData.totalNumberOfDeaths);
        // With no SessionTracker the reply never comes, and the local time stays as the best time.
        Singleton<SessionTracker>.Instance?.RequestHighscore(levelId, label.UpdateHighscoreLabel);

        return label;
    }

    public void Hide()
    {
        Close();
    }

    private void UpdateHighscoreLabel(SessionTracker.HighscoreData data)
    {
        // The save data is read again through the stored levelId, because the reply arrives after
        // Show has returned.
        LevelSaveData levelSaveData = SaveDataHandler.GetLevelSaveData(levelId);

        float bestTime = levelSaveData.completionTime;

        Debug.LogFormat("{0} < {1} ?", data.time, bestTime);

        // A positive remote time that is slower than the local one shows the local time framed by
        // "!". Otherwise the remote time is shown.
        if (bestTime < data.time && data.time > 0)
        {
            bestTimeValue.text = "! " + string.Format("{0}:{1:00}", (int)bestTime / 60, (int)bestTime % 60) + " !";
        }
        else
        {
            bestTimeValue.text = string.Format("{0}:{1:00}", data.time / 60, data.time % 60);
        }
    }
}
