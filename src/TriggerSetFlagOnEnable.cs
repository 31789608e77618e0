/*
 * Sets the stored flag to true in the save data each time this object is enabled during play. This
 * happens only while its level object is active both in the scene and itself. The flag id is saved
 * as the raw data string.
 */
using UnityEngine;

public class TriggerSetFlagOnEnable : MonoBehaviour, ISerializableLevelObject
{
    [SerializeField, FlagDropdown] private string flagId;

    private LevelObject levelObject;

    public string FlagId => flagId;

    private void Awake()
    {
        levelObject = GetComponent<LevelObject>();
    }

    private void OnEnable()
    {
        if (Application.IsPlaying(this) && levelObject.ActiveInScene && levelObject.ActiveSelf)
        {
            Debug.LogFormat("{0}: flag set", typeof(TriggerSetFlagOnEnable));
            SaveDataHandler.saveData.SetFlag(flagId, true);
        }
    }

    public string GetData()
    {
        return flagId;
    }

    public void SetData(string data)
    {
        flagId = data;
    }
}
