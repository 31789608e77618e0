/*
 * Opens the credits through the game manager whenever a player triggers this.
 */
using UnityEngine;

public class TriggerCredits : MonoBehaviour, ITriggerable
{
    public void Trigger(PlayerBehavior playerBehavior)
    {
        Singleton<GameManager>.Instance.OpenCredits();
    }
}
