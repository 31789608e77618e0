using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player on the grid, bound to a Rewired player id. Keeps its state, respawn point and the
/// pickups it holds, and announces itself, its moves, deaths and teleports through static events.
/// A direction pressed moves it one cell on the nearest beat across the blocks of the active
/// levels: blocks with a collider carry it and, unless they are triggers, stand in its way.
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

    /// <summary>
    /// Part of a beat on either side of it that still counts as on the beat; the accessibility
    /// input margin widens it.
    /// </summary>
    [SerializeField, Range(0f, 0.5f)] private float onBeatWindow = 0.15f;

    /// <summary>
    /// How far each move pulls the beat precision meter toward its own precision.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float beatPrecisionMeterWeight = 0.25f;

    private IPlayerInput input;
    private PlayerState state = PlayerState.idle;
    private Vector3 startPosition;
    private int beatCount;
    private int lastMoveBeat = -1;
    private bool hasQueuedMove;
    private int queuedBeat;
    private Vector3 queuedDirection;
    private float queuedPrecision;
    private float queuedTiming;
    private bool levelAssembled = true;
    private Coroutine deathCoroutine;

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
        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
        AudioManager.OnBeat.AddListener(AudioManager_OnBeat);
        AudioManager.OnOffBeat.RemoveListener(AudioManager_OnOffBeat);
        AudioManager.OnOffBeat.AddListener(AudioManager_OnOffBeat);
        GameManager.OnLevelLoadingStarted -= HandleLevelLoadingStarted;
        GameManager.OnLevelLoadingStarted += HandleLevelLoadingStarted;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += HandleLevelAssembled;
        CollectablePickup.OnCollect -= HandleCollect;
        CollectablePickup.OnCollect += HandleCollect;
        OnPlayerAdded?.Invoke(this);
    }

    private void OnDisable()
    {
        TriggerHubZoneId.OnZoneIdChanged -= HandleOnZoneIdChanged;
        AudioManager.OnBeat.RemoveListener(AudioManager_OnBeat);
        AudioManager.OnOffBeat.RemoveListener(AudioManager_OnOffBeat);
        GameManager.OnLevelLoadingStarted -= HandleLevelLoadingStarted;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        CollectablePickup.OnCollect -= HandleCollect;
        OnPlayerRemoved?.Invoke(this);
    }

    /// <summary>
    /// A press belongs to the nearer beat: in the first half of a beat the player moves at once,
    /// in the second half the move waits for the coming beat.
    /// </summary>
    private void Update()
    {
        IdleTimer += Time.deltaTime;

        // A step lasts half a beat, so each move starts from idle.
        if ((state == PlayerState.moving || state == PlayerState.jumping) && IdleTimer >= TimePerBeat / 2f)
            State = PlayerState.idle;

        if (!CanAct)
        {
            hasQueuedMove = false;
            return;
        }

        var direction = GetPressedDirection();
        if (direction == Vector3.zero)
            return;

        float timing = Singleton<AudioManager>.Instance.NormalizedBeatTime;
        if (timing < 0.5f)
        {
            if (lastMoveBeat != beatCount)
                Move(direction, GetBeatPrecision(timing), timing);
            return;
        }
        QueueMove(direction, GetBeatPrecision(timing), timing, beatCount + 1);
    }

    /// <summary>
    /// Runs after the beat has stepped the levels' frames, so a queued move meets the new frame.
    /// </summary>
    private void LateUpdate()
    {
        if (!hasQueuedMove || beatCount < queuedBeat)
            return;

        hasQueuedMove = false;
        if (CanAct && lastMoveBeat != beatCount)
            Move(queuedDirection, queuedPrecision, queuedTiming);
    }

    private bool CanAct => levelAssembled && deathCoroutine == null && input != null && Singleton<GameManager>.Instance.IsPlaying();

    private Vector3 GetPressedDirection()
    {
        if (input.GetRightButtonDown())
            return Vector3.right;
        if (input.GetLeftButtonDown())
            return Vector3.left;
        if (input.GetUpButtonDown())
            return Vector3.forward;
        if (input.GetDownButtonDown())
            return Vector3.back;
        return Vector3.zero;
    }

    /// <summary>
    /// 1 within the on-beat window around a beat, falling to 0 half a beat away from it.
    /// </summary>
    private float GetBeatPrecision(float normalizedBeatTime)
    {
        float window = onBeatWindow * PlayerPrefs.GetFloat("a11y_inputmargin", 1);
        float offset = Math.Min(normalizedBeatTime, 1f - normalizedBeatTime);
        if (offset <= window)
            return 1f;
        return Mathf.Clamp(1f - (offset - window) / (0.5f - window), 0f, 1f);
    }

    private void QueueMove(Vector3 direction, float precision, float timing, int beat)
    {
        hasQueuedMove = true;
        queuedDirection = direction;
        queuedPrecision = precision;
        queuedTiming = timing;
        queuedBeat = beat;
    }

    /// <summary>
    /// Steps one cell, up onto a block in the way or down onto a block one lower, then triggers
    /// what is in the cell and below it. Nothing below is a fall.
    /// </summary>
    private void Move(Vector3 direction, float precision, float timing)
    {
        lastMoveBeat = beatCount;
        var position = transform.position;
        var target = position + direction;
        bool noClip = Singleton<GameManager>.Instance.noClip;
        bool jump = false;
        if (!noClip)
        {
            if (IsSolid(target))
            {
                if (IsSolid(position + Vector3.up) || IsSolid(target + Vector3.up))
                    return;
                target += Vector3.up;
                jump = true;
            }
            else if (!IsFloor(target + Vector3.down) && IsFloor(target + 2 * Vector3.down))
            {
                target += Vector3.down;
                jump = true;
            }
        }

        State = PlayerState.idle;
        PositionDelta = target - position;
        transform.position = target;
        IdleTimer = 0f;
        State = jump ? PlayerState.jumping : PlayerState.moving;

        BeatPrecisionMeter = Mathf.Lerp(BeatPrecisionMeter, precision, beatPrecisionMeterWeight);
        OnBeatPrecisionMeterChange?.Invoke(this, BeatPrecisionMeter);
        OnPlayerMove?.Invoke(this, precision, timing);
        OnPlayerPositionChanged?.Invoke(this, target);

        TriggerCell(target);
        if (!noClip && deathCoroutine == null && !IsFloor(target + Vector3.down))
            Die(false);
    }

    private void TriggerCell(Vector3 position)
    {
        foreach (var block in new[] { GetBlock(position), GetBlock(position + Vector3.down) })
        {
            if (block == null)
                continue;
            foreach (var triggerable in block.GetComponents<ITriggerable>())
                triggerable.Trigger(this);
        }
    }

    /// <summary>
    /// The block shown at a world position in the active levels, or null. Endless mode shows
    /// several segments and moves their timelines, so there a block is also found where it stands.
    /// </summary>
    private GameObject GetBlock(Vector3 position)
    {
        // Static blocks stand on the level itself, outside its timelines and level states, and
        // come first: a timeline's empty frame placeholder may share their cell.
        var level = Singleton<GameManager>.Instance.ActiveLevelObjectHandler;
        var block = level != null ? level.GetGameObjectAtPosition(position - level.transform.position) : null;
        if (block == null)
            block = Singleton<GameManager>.Instance.GetGameObjectAtPosition(position);
        if ((block == null || !block.activeInHierarchy) && level != null && level.EndlessModeInitialized)
            block = level.AllLevelObjects.Find(levelObject => levelObject.gameObject.activeInHierarchy && levelObject.transform.position == position)?.gameObject;
        return block != null && block.activeInHierarchy ? block : null;
    }

    private bool IsFloor(Vector3 position)
    {
        var block = GetBlock(position);
        return block != null && block.GetComponent<Collider>() != null;
    }

    private bool IsSolid(Vector3 position)
    {
        var block = GetBlock(position);
        return block != null && block.GetComponent<Collider>() != null && block.GetComponent<ITriggerable>() == null;
    }

    private void Die(bool killedByObject)
    {
        hasQueuedMove = false;
        deathCoroutine = StartCoroutine(DieAndRespawn(killedByObject));
    }

    /// <summary>
    /// Dies for a beat, waits for the next beat and comes back at the last respawn position.
    /// </summary>
    private IEnumerator DieAndRespawn(bool killedByObject)
    {
        State = killedByObject ? PlayerState.dyingSpike : PlayerState.dyingFall;
        Debug.LogFormat("Player {0} {1} at {2}", PlayerId, state, transform.position);
        OnPlayerDeath?.Invoke(transform.position, LevelDataHandler.CurrentLevelData.id, killedByObject, this);
        // The pickups held since the last checkpoint are back in the level.
        ListOfPickupIds.RemoveAll(pickupId => !ListOfCheckedPickupIds.Contains(pickupId));
        yield return new WaitForSeconds(TimePerBeat);

        State = PlayerState.DeathWait;
        int beat = beatCount;
        while (beatCount == beat)
            yield return null;

        State = PlayerState.Death;
        PositionDelta = LastRespawnPosition - transform.position;
        transform.position = LastRespawnPosition;
        OnPlayerPositionChanged?.Invoke(this, LastRespawnPosition);
        deathCoroutine = null;
        State = PlayerState.idle;
    }

    private void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo)
    {
        beatCount++;
        // Auto fire repeats the last step on every beat.
        if (AutoFire && !hasQueuedMove && PositionDelta != Vector3.zero)
            QueueMove(new Vector3(PositionDelta.x, 0f, PositionDelta.z), 1f, 0f, beatCount);
    }

    /// <summary>
    /// Half a beat after a beat, when late presses are over, the player meets what the beat
    /// changed: a block in its cell kills it, a block gone from under it lets it drop.
    /// </summary>
    private void AudioManager_OnOffBeat(AudioManager.TimelineInfo timelineInfo)
    {
        if (!CanAct || Singleton<GameManager>.Instance.noClip)
            return;

        var position = transform.position;
        if (IsSolid(position))
        {
            Die(true);
        }
        else if (!IsFloor(position + Vector3.down))
        {
            if (!IsFloor(position + 2 * Vector3.down))
            {
                Die(false);
                return;
            }
            transform.position = position + Vector3.down;
            OnPlayerPositionChanged?.Invoke(this, transform.position);
            TriggerCell(transform.position);
        }
    }

    private void HandleLevelLoadingStarted(string prevLevelId, string targetLevelId, Vector3 anchorPoint)
    {
        levelAssembled = false;
    }

    /// <summary>
    /// A level is entered where the player stands: that is where it respawns until a checkpoint,
    /// and the pickups of the last level no longer count.
    /// </summary>
    private void HandleLevelAssembled(string levelId)
    {
        if (levelId != Singleton<GameManager>.Instance.CurrentLevelId)
            return;

        levelAssembled = true;
        // A user level is laid at its own anchor, not under the player: the player starts where its
        // first state puts players.
        var level = Singleton<GameManager>.Instance.ActiveLevelObjectHandler;
        if (level.levelData.type == LevelData.LevelType.UserGenerated)
            MovePlayerToPosition(level.transform.position + level.CurrentLevelState.playerPositionOffset + Vector3.up, false, false);
        startPosition = transform.position;
        LastRespawnPosition = startPosition;
        ReturnPickups();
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
        if (deathCoroutine != null)
        {
            StopCoroutine(deathCoroutine);
            deathCoroutine = null;
        }
        hasQueuedMove = false;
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

    private void HandleCollect(PlayerBehavior playerRef, int pickupId)
    {
        if (playerRef == this && !ListOfPickupIds.Contains(pickupId))
            ListOfPickupIds.Add(pickupId);
    }

    private void HandleOnZoneIdChanged(int zoneId, PlayerBehavior player)
    {
        if (player == this)
            ZoneId = zoneId;
    }
}
