/*
 * Turns a level object into a collectable that hides when collected and comes back if the player
 * dies or is removed before it is checked. Trigger raises the static OnCollect event with this
 * pickup's id. Every instance hears it, and each one whose level object is active in the scene and
 * whose id matches switches its level object off. On player death or removal, a pickup switches
 * back on if the player's pickup id list holds its id but the checked list does not. The id is
 * saved as a plain integer string.
 */
using System;
using UnityEngine;

/// <summary>
/// Collectable pickup.
/// </summary>
public class CollectablePickup : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
	/// <summary>
	/// Id.
	/// </summary>
	public int pickupId = 1;

    /// <summary>
    /// Static, so one trigger reaches every subscribed pickup, and instances sharing an id all
    /// react together.
    /// </summary>
    public delegate void CollectAction(PlayerBehavior playerRef, int pickupId);
    public static event CollectAction OnCollect;

    private LevelObject levelObject;
    private PlayerBehavior playerRef;

    private void Awake()
    {
        levelObject = GetComponent<LevelObject>();
    }

    private void OnEnable()
    {
        // Removing before adding keeps a single subscription when OnEnable runs again, since
        // handlers are only removed in OnDestroy.
        OnCollect -= Collectable_OnCollect;
        OnCollect += Collectable_OnCollect;
        PlayerBehavior.OnPlayerDeath -= PlayerBehavior_OnPlayerDeath;
        PlayerBehavior.OnPlayerDeath += PlayerBehavior_OnPlayerDeath;
        PlayerBehavior.OnPlayerRemoved -= PlayerBehavior_OnPlayerRemoved;
        PlayerBehavior.OnPlayerRemoved += PlayerBehavior_OnPlayerRemoved;
    }

    private void OnDestroy()
    {
        OnCollect -= Collectable_OnCollect;
        PlayerBehavior.OnPlayerDeath -= PlayerBehavior_OnPlayerDeath;
        PlayerBehavior.OnPlayerRemoved -= PlayerBehavior_OnPlayerRemoved;
    }

    private void Collectable_OnCollect(PlayerBehavior playerRef, int pickupId)
    {
        if (!levelObject.ActiveInScene)
            return;

        if (pickupId == this.pickupId)
        {
            Debug.Log("Pickup ID: " + this.pickupId);
            levelObject.ActiveSelf = false;
            levelObject.SetActiveOnFrame(false);
        }
    }

    private void PlayerBehavior_OnPlayerDeath(Vector3 position, string levelId, bool killedByObject, PlayerBehavior playerRef)
    {
        if (!levelObject.ActiveInScene)
            return;

        if (playerRef.ListOfPickupIds.Contains(pickupId) && !playerRef.ListOfCheckedPickupIds.Contains(pickupId))
        {
            levelObject.ActiveSelf = true;
        }
    }

    private void PlayerBehavior_OnPlayerRemoved(PlayerBehavior playerRef)
    {
        // Removal reuses the death rule; that handler ignores the position, level id and flag and
        // reads only the player.
        PlayerBehavior_OnPlayerDeath(Vector3.zero, "", false, playerRef);
    }

    public void Trigger(PlayerBehavior playerBehavior)
    {
        if (OnCollect != null)
        {
            OnCollect(playerBehavior, this.pickupId);
        }
    }

    public void SetData(string data)
    {
        // On a failed parse, int.TryParse leaves pickupId at 0 and only an error is logged.
        if(!int.TryParse(data, out pickupId))
            Debug.LogErrorFormat("Could not parse pickupId data");
    }

    public string GetData()
    {
        return "" + pickupId;
    }
}
