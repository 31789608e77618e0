/*
 * Shows a single text line at an offset from a followed Transform, and closes through the shared
 * fade path.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsLabelSingle : WorldspaceUI<StatsLabelSingle>
{
    public Text text;

    public static StatsLabelSingle Show(string text, Transform followTransform, Vector3 positionOffset)
    {
        StatsLabelSingle statLabel = Open();
        statLabel.text.text = text;
        statLabel.followTransform = followTransform;
        statLabel.positionOffset = positionOffset;

        return statLabel;
    }

    public void Hide()
    {
        Close();
    }
}
