/*
 * Sets the stored flag to true in the save data whenever a player triggers this. The flag id is
 * saved as the raw data string.
 */
using UnityEngine;

public class TriggerSetFlag : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField, FlagDropdown] private string flagId;

    public string FlagId => flagId;

    public string GetData()
    {
        return flagId;
    }

    public void SetData(string data)
    {
        flagId = data;
    }

    public void Trigger(PlayerBehavior player)
    {
        SaveDataHandler.saveData.SetFlag(flagId, true);
    }
}
