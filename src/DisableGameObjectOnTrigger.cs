/*
 * Switches this object's level object off whenever a player triggers it.
 */
using UnityEngine;

public class DisableGameObjectOnTrigger : MonoBehaviour, ITriggerable
{
    public void Trigger(PlayerBehavior player)
    {
        GetComponent<LevelObject>().ActiveSelf = false;
    }
}
