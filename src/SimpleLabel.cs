/*
 * Shows a fixed text at an offset from a followed Transform, and logs an error when the widget
 * can't be opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleLabel : WorldspaceUI<SimpleLabel>
{
    public Text labelText;

    public static SimpleLabel Show(string labelText, Transform followTransform, Vector3 anchorOffset)
    {
        SimpleLabel simpleLabel = Open();

        // Open returns the manager's new instance, and this check lets callers get null instead of
        // a failed text assignment.
        if (simpleLabel == null)
        {
            Debug.LogErrorFormat("Could not open {0}", typeof(SimpleLabel));
            return null;
        }

        simpleLabel.labelText.text = labelText;

        simpleLabel.followTransform = followTransform;
        simpleLabel.positionOffset = anchorOffset;

        return simpleLabel;
    }

    public void Hide()
    {
        Close();
    }
}
