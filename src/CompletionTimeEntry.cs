using UnityEngine;
using UnityEngine.UI;

public class CompletionTimeEntry : MonoBehaviour
{
    [SerializeField]
    private Text levelNameLabel;
    [SerializeField]
    private Text completionTimeLabel;

    /// <summary>
    /// Without both text references the entry logs a warning and stays blank.
    /// </summary>
    public void Init(string levelName, float completionTime)
    {
        if (levelNameLabel == null || completionTimeLabel == null)
        {
            Debug.LogWarningFormat("Set necessary references in the inspector of {0}", typeof(CompletionTimeEntry));
            return;
        }

        levelNameLabel.text = levelName;
        // Shown as m:ss:hh from the time rounded to hundredths. For example, 125.37 s gives
        // "2:05:37" and 59.996 s gives "1:00:00". A level not beaten yet holds infinity and shows "???".
        int hundredths = Mathf.RoundToInt(completionTime * 100f);
        completionTimeLabel.text = float.IsInfinity(completionTime) ? "???" : string.Format("{0}:{1:00}:{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }
}
