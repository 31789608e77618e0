/*
 * Announces a hub zone change on the static OnZoneIdChanged delegate, which RespawnPoint listens
 * to. It fires only when the passing player's current zone differs from this trigger's zone.
 */
using System;
using UnityEngine;

public class TriggerHubZoneId : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField] private int zoneId;

    public static Action<int, PlayerBehavior> OnZoneIdChanged;

    public void Trigger(PlayerBehavior player)
    {
        if(player.ZoneId != zoneId)
            OnZoneIdChanged?.Invoke(zoneId, player);
    }

    public void SetData(string data)
    {
        // A failed parse leaves zoneId at 0.
        if(!int.TryParse(data, out zoneId))
            Debug.LogErrorFormat("Could not parse zoneId");
    }

    public string GetData()
    {
        return zoneId + "";
    }
}
