/*
 * Raises the static OnCameraSizeTrigger event with a target camera size when triggered; the
 * tooltip marks 0 as a reset. The size is saved and read in the current culture's number format,
 * and unparsable data becomes 0.
 */
using System;
using UnityEngine;

public class TriggerCameraSizeChange : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField, Tooltip("0 = reset to default size")] private float targetSize;
    public static event Action<float> OnCameraSizeTrigger;

    public void Trigger(PlayerBehavior playerBehavior)
    {
        if(OnCameraSizeTrigger != null)
            OnCameraSizeTrigger(targetSize);
    }

    public void SetData(string data)
    {
        if(!float.TryParse(data, out targetSize))
            targetSize = 0f;
    }

    public string GetData()
    {
        return targetSize.ToString();
    }
}
