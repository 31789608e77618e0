/*
 * Turns an object into a checkpoint. When triggered, it registers itself with the player, switches
 * to the on material and plays a sound. Activation broadcasts OnRespawnActivated, and every other
 * active respawn point deactivates in response. In the hub, zone changes from TriggerHubZoneId
 * activate the point with the matching zone id without the broadcast and deactivate the others.
 * Each enable and disable resets the point to inactive.
 */
using System;
using UnityEngine;

/// <summary>
/// Respawn point.
/// </summary>
public class RespawnPoint : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    private LevelObject levelObject;

    [FMODUnity.EventRef]
    public string eventRef;
    [SerializeField] private Material materialOff;
    [SerializeField] private Material materialOn;
    private Renderer renderer;

    [SerializeField] private int zoneId = 0;
    public int ZoneId => zoneId;

    private bool isActive = false;

    /// <summary>
    /// A public static delegate field rather than an event, so other code can also assign or invoke
    /// it directly.
    /// </summary>
    public static Action<RespawnPoint, PlayerBehavior> OnRespawnActivated;

    void Awake()
    {
        levelObject = GetComponent<LevelObject>();
        renderer = GetComponent<Renderer>();
    }

    void OnEnable()
    {
        OnRespawnActivated += HandleOnRespawnActivated;
        TriggerHubZoneId.OnZoneIdChanged += HandleOnZoneIdChanged;

        DeactivateRespawnPoint();
    }

    void OnDisable()
    {
        OnRespawnActivated -= HandleOnRespawnActivated;
        TriggerHubZoneId.OnZoneIdChanged -= HandleOnZoneIdChanged;

        DeactivateRespawnPoint();
    }

    /// <summary>
    /// Activate respawn point.
    /// </summary>
    /// <param name="playerRef">Ref to player.</param>
    /// <param name="invokeEvent">If set to <c>true</c> invoke event.</param>
    private void ActivateRespawnPoint(PlayerBehavior playerRef, bool invokeEvent = true)
    {
        renderer.material = materialOn;
        Singleton<AudioManager>.Instance.PlayOneShot(eventRef, transform.position);

        isActive = true;
        playerRef.RegisterRespawn(this);

        if(invokeEvent)
        {
            // The handler is removed around the invoke so this point does not deactivate itself in
            // answer to its own broadcast; all other subscribed points still hear it.
            OnRespawnActivated -= HandleOnRespawnActivated;
            OnRespawnActivated?.Invoke(this, playerRef);
            OnRespawnActivated += HandleOnRespawnActivated;
        }
    }

    /// <summary>
    /// Deactivate respawn point.
    /// </summary>
    private void DeactivateRespawnPoint()
    {
        isActive = false;

        // Hub points show the on material even while inactive; in other levels, or with no
        // handler, an inactive point shows the off material.
        if(levelObject.LevelObjectHandler != null)
        {
            if(levelObject.LevelObjectHandler.levelData.type == LevelData.LevelType.hub)
            {
                renderer.material = materialOn;
                return;
            }
            else
            {
                renderer.material = materialOff;
                return;
            }
        }
        else
        {
            renderer.material = materialOff;
        }
    }

    public void Trigger(PlayerBehavior playerBehavior)
    {
        // Triggering an active point does nothing, so the sound and registration happen once until
        // the point is deactivated.
        if (isActive)
            return;

        ActivateRespawnPoint(playerBehavior);
    }

    private void HandleOnZoneIdChanged(int zoneId, PlayerBehavior playerRef)
    {
        // Zone changes only matter in hub levels; for example, entering zone 2 activates the zone
        // 2 point and deactivates an active point of any other zone.
        if (LevelDataHandler.CurrentLevelData.type != LevelData.LevelType.hub)
            return;

        if (zoneId == this.zoneId)
        {
            if(!isActive)
            {
                ActivateRespawnPoint(playerRef, false);
                return;
            }
        }
        else if(isActive)
            DeactivateRespawnPoint();
    }

    private void HandleOnRespawnActivated(RespawnPoint respawnPoint, PlayerBehavior playerRef)
    {
        if (isActive)
            DeactivateRespawnPoint();
    }

    public void SetData(string data)
    {
        // A failed parse sets zoneId to 0 and only logs a message.
        if(!int.TryParse(data, out zoneId))
            Debug.LogFormat("Could not parse zoneId");
    }

    public string GetData()
    {
        return zoneId + "";
    }
}
