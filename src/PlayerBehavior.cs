using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player on the grid, bound to a Rewired player id. Keeps its state, respawn point and the
/// pickups it holds, and announces itself, its moves, deaths and teleports through static events.
/// </summary>
public class PlayerBehavior : MonoBehaviour
{
    public enum PlayerState
    {
        idle = 0,
        moving = 1,
        jumping = 2,
        dyingFall = 3,
        dyingSpike = 4,
        DeathWait = 5,
        Death = 6,
    }

    public static event Action<PlayerBehavior> OnPlayerAdded;
    public static event Action<PlayerBehavior> OnPlayerRemoved;
    public static event Action<PlayerBehavior, float, float> OnPlayerMove;
    public static event Action<Vector3, string, bool, PlayerBehavior> OnPlayerDeath;
    public static event Action<PlayerBehavior, Vector3> OnPlayerPositionChanged;
    public static event Action<PlayerBehavior, float> OnBeatPrecisionMeterChange;

    public event Action<PlayerState, PlayerState> OnStateChange;

    private IPlayerInput input;
    private PlayerState state = PlayerState.idle;
    private Vector3 startPosition;

    public int PlayerId { get; private set; }

    public bool AutoFire { get; set; }

    /// <summary>
    /// Running on-beat accuracy, 0..1.
    /// </summary>
    public float BeatPrecisionMeter { get; private set; }

    /// <summary>
    /// Seconds since the last move.
    /// </summary>
    public float IdleTimer { get; private set; }

    /// <summary>
    /// Where the player comes back after a death: one unit above the last respawn point.
    /// </summary>
    public Vector3 LastRespawnPosition { get; private set; }

    /// <summary>
    /// Pickups collected since the last checkpoint.
    /// </summary>
    public List<int> ListOfPickupIds { get; } = new List<int>();

    /// <summary>
    /// Pickups secured at a checkpoint.
    /// </summary>
    public List<int> ListOfCheckedPickupIds { get; } = new List<int>();

    public Vector3 PositionDelta { get; private set; }

    public int ZoneId { get; private set; }

    /// <summary>
    /// The player's beat length; with the fixed player speed option it stays at the nominal tempo.
    /// </summary>
    public float TimePerBeat
    {
        get
        {
            var audio = Singleton<AudioManager>.Instance;
            if (PlayerPrefs.GetInt("FixedPlayerSpeed") > 0)
                return audio.TimePerBeat * audio.BPMPercent / 100f;
            return audio.TimePerBeat;
        }
    }

    private PlayerState State
    {
        get => state;
        set
        {
            if (value == state)
                return;
            var prevState = state;
            state = value;
            OnStateChange?.Invoke(prevState, state);
        }
    }

    private void Awake()
    {
        input = GetComponent<IPlayerInput>();
        startPosition = transform.position;
        LastRespawnPosition = startPosition;
    }

    private void OnEnable()
    {
        TriggerHubZoneId.OnZoneIdChanged -= HandleOnZoneIdChanged;
        TriggerHubZoneId.OnZoneIdChanged += HandleOnZoneIdChanged;
        OnPlayerAdded?.Invoke(this);
    }

    private void OnDisable()
    {
        TriggerHubZoneId.OnZoneIdChanged -= HandleOnZoneIdChanged;
        OnPlayerRemoved?.Invoke(this);
    }

    private void Update()
    {
        IdleTimer += Time.deltaTime;
    }

    /// <summary>
    /// Binds the player and its input to a Rewired player id.
    /// </summary>
    public void Setup(int id)
    {
        PlayerId = id;
        if (input != null)
            input.PlayerId = id;
    }

    /// <summary>
    /// Puts the player on a position at once, standing idle.
    /// </summary>
    public void MovePlayerToPosition(Vector3 position, bool animate, bool triggerObjects)
    {
        PositionDelta = position - transform.position;
        transform.position = position;
        startPosition = position;
        State = PlayerState.idle;
        OnPlayerPositionChanged?.Invoke(this, position);
    }

    /// <summary>
    /// The checkpoint becomes the respawn position and secures the pickups collected so far.
    /// </summary>
    public void RegisterRespawn(RespawnPoint respawnPoint)
    {
        LastRespawnPosition = respawnPoint.transform.position + Vector3.up;
        ZoneId = respawnPoint.ZoneId;
        foreach (var pickupId in ListOfPickupIds)
        {
            if (!ListOfCheckedPickupIds.Contains(pickupId))
                ListOfCheckedPickupIds.Add(pickupId);
        }
    }

    /// <summary>
    /// Forgets the checkpoint: the player respawns where it was last placed.
    /// </summary>
    public void RestoreRespawnPosition()
    {
        LastRespawnPosition = startPosition;
    }

    public void ReturnPickups()
    {
        ListOfPickupIds.Clear();
        ListOfCheckedPickupIds.Clear();
    }

    private void HandleOnZoneIdChanged(int zoneId, PlayerBehavior player)
    {
        if (player == this)
            ZoneId = zoneId;
    }
}
