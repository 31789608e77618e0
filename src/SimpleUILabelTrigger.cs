/*
 * On the first trigger, shows a single text label at this object plus an offset, and hides it on
 * disable. Text and offset are saved as text|x|y|z. The floats use the invariant culture, so a
 * locale with comma decimals does not change the format.
 */
using System.Globalization;
using UnityEngine;
using IsometricEpilepsy.SerializedData;

public class SimpleUILabelTrigger : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField] private string text = "Put text here...";
    StatsLabelSingle label;
    [SerializeField] Vector3 positionOffset;

    private void OnDisable()
    {
        if(label != null)
            label.Hide();   
    }

    public void Trigger(PlayerBehavior playerBehavior)
    {
        if(label == null)
        {
            label = StatsLabelSingle.Show(text, transform, positionOffset);
        }
    }

    public void SetData(string data)
    {
        var parts = data.Split('|');

        // Text with no pipe keeps the current offset; a pipe inside the text would shift the later
        // parts, since the whole string is split on it.
        text = parts[0];

        if(parts.Length == 1)
            return;

        positionOffset = new Vector3(){
            x = float.Parse(parts[1], CultureInfo.InvariantCulture),
            y = float.Parse(parts[2], CultureInfo.InvariantCulture),
            z = float.Parse(parts[3], CultureInfo.InvariantCulture)
        };
    }

    public string GetData()
    {
        return text + "|" + positionOffset.x.ToString(CultureInfo.InvariantCulture) + "|" + positionOffset.y.ToString(CultureInfo.InvariantCulture) + "|" + positionOffset.z.ToString(CultureInfo.InvariantCulture);
    }
}
