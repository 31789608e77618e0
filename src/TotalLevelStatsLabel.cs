/*
 * Lists the completion times of the levels chosen in the inspector, one entry per level, and then
 * adds a final entry with their sum. Ids that have no level data or no save data are logged and
 * get no row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalLevelStatsLabel : WorldspaceUI<TotalLevelStatsLabel>
{
    [SerializeField]
    private CompletionTimeEntry entryPrefab;
    [SerializeField]
    private GameObject labelGroupParent;
    [SerializeField, LevelDataDropdown]
    private string[] levelIds;

    public static TotalLevelStatsLabel Show(Transform followTransform, Vector3 positionOffset)
    {
        TotalLevelStatsLabel label = Open();
        label.followTransform = followTransform;
        label.positionOffset = positionOffset;

        label.Init();

        return label;
    }

    public void Hide()
    {
        Close();
    }

    private void Init()
    {
        float totalCompletionTime = 0f;

        // The rows follow the order of levelIds.
        for (int i = 0; i < levelIds.Length; i++)
        {
            LevelData levelData = LevelDataHandler.GetLevelData(levelIds[i]);

            if (levelData == null)
            {
                Debug.LogErrorFormat("No LevelData found for id: {0}", levelIds[i]);
                continue;
            }

            LevelSaveData levelSaveData = SaveDataHandler.GetLevelSaveData(levelIds[i]);

            if (levelSaveData == null)
            {
                Debug.LogFormat("No LevelSaveData found for id: {0}", levelIds[i]);
                continue;
            }

            CompletionTimeEntry entry = Instantiate(entryPrefab);
            entry.transform.SetParent(labelGroupParent.transform);
            entry.Init(levelData.name, levelSaveData.completionTime);

            // A level not beaten yet holds infinity, which makes the sum infinite, so the TOTAL
            // row then shows "???".
            totalCompletionTime += levelSaveData.completionTime;
        }

        // The TOTAL row is always added last. If no level has data, it shows "0:00:00".
        CompletionTimeEntry totalTimeEntry = Instantiate(entryPrefab);
        totalTimeEntry.transform.SetParent(labelGroupParent.transform);
        totalTimeEntry.Init("TOTAL:", totalCompletionTime);
    }
}
