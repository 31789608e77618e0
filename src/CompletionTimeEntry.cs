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
        // Shown as m:ss:hh. For example, 125.37 s gives "2:05:37", and the hundredths come from
        // the fractional part times 100.
        completionTimeLabel.text = string.Format("{0}:{1:00}:{2:00}", (int)completionTime / 60, (int)completionTime % 60, (completionTime - (int)completionTime) * 100f);
    }
}
