/*
 * Records per-visit player statistics for each level and answers aggregate queries over them. Each
 * time the game manager reports a level initialized, a fresh PlayerLevelStats is appended to that
 * level's list and becomes CurrentStatRef. Move, state-change and pickup events then increment
 * counters on that current entry. Events that arrive before the first level initialization are
 * ignored, because CurrentStatRef is still null. The query methods walk the per-level lists to sum
 * deaths, count visits or average beat precision.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSessionStats : MonoBehaviour
{
    /// <summary>
    /// Counters for one visit to one level, so a level visited three times owns three of these, in
    /// visit order.
    /// </summary>
    public class PlayerLevelStats
    {
        public int DeathByFallCount { get; set; }
        public int DeathBySpikeCount { get; set; }
        public int MoveCount { get; set; }
        public int OnBeatMoveCount { get; set; }
        public int JumpCount { get; set; }
        public int PickupCount { get; set; }

        public float BeatPrecision 
        {
            get
            {
                // Float division means a visit with no moves yields NaN (0/0) or infinity rather
                // than an exception; for example, 3 on-beat moves out of 4 moves gives 0.75.
                return OnBeatMoveCount / (float)MoveCount;
            }
        }
    }

    public bool showDebugInfo;
    public PlayerLevelStats CurrentStatRef { get; private set; }
    public PlayerLevelStats PreviousStatRef { get; private set; }

    private PlayerBehavior playerRef;
    /// <summary>
    /// Keyed by level id, and each list holds one entry per visit in visit order. A key is only
    /// added together with its first entry, so a stored list is never empty.
    /// </summary>
    private Dictionary<string, List<PlayerLevelStats>> playerStats;

    [SerializeField]
    private TextAnchor alignment = TextAnchor.UpperLeft;

    private void OnEnable() {
        // Removing before adding keeps a single subscription per handler even if the component is
        // enabled more than once, since removing a handler that is not attached does nothing.
        GameManager.OnAfterLevelInitialized -= GameManager_OnAfterLevelInitialized;
        GameManager.OnAfterLevelInitialized += GameManager_OnAfterLevelInitialized;

        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;
        PlayerBehavior.OnPlayerMove += PlayerBehavior_OnPlayerMove;

        playerRef.OnStateChange -= PlayerRef_OnStateChange;
        playerRef.OnStateChange += PlayerRef_OnStateChange;

        CollectablePickup.OnCollect -= Collectable_OnCollect;
        CollectablePickup.OnCollect += Collectable_OnCollect;
    }

    private void OnDisable() {
        GameManager.OnAfterLevelInitialized -= GameManager_OnAfterLevelInitialized;

        PlayerBehavior.OnPlayerMove -= PlayerBehavior_OnPlayerMove;

        playerRef.OnStateChange -= PlayerRef_OnStateChange;

        CollectablePickup.OnCollect -= Collectable_OnCollect;
    }

    private void Awake() {
        playerRef = GetComponent<PlayerBehavior>();
        if (playerRef == null) {
            Debug.LogWarningFormat("No instance of type {0} was found on this GameObject", typeof(PlayerBehavior));
            enabled = false;
            return;
        }

        playerStats = new Dictionary<string, List<PlayerLevelStats>>();

        PreviousStatRef = CurrentStatRef;
        CurrentStatRef = null;
    }

    private void GameManager_OnAfterLevelInitialized(string prevLevelId, string targetLevelId, Vector3 anchorPoint)
    {
        AddPlayerLevelStatsEntry(targetLevelId);
    }

    private void PlayerBehavior_OnPlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming)
    {
        if (CurrentStatRef == null)
            return;

        // The move event is shared by every PlayerBehavior, so only this object's player is
        // counted. Only moves with a precision of at least 1 count as on-beat.
        if (playerRef == this.playerRef && beatPrecision >= 1f)
        {
            CurrentStatRef.OnBeatMoveCount++;
        }
    }

    private void PlayerRef_OnStateChange(PlayerBehavior.PlayerState prevState, PlayerBehavior.PlayerState targetState)
    {
        if (CurrentStatRef == null)
            return;

        // Any other target state leaves the counters unchanged.
        switch (targetState)
        {
            case PlayerBehavior.PlayerState.moving:
                {
                    CurrentStatRef.MoveCount++;
                    break;
                }
            case PlayerBehavior.PlayerState.jumping:
                {
                    CurrentStatRef.JumpCount++;
                    break;
                }
            case PlayerBehavior.PlayerState.dyingFall:
                {
                    CurrentStatRef.DeathByFallCount++;
                    break;
                }
            case PlayerBehavior.PlayerState.dyingSpike:
                {
                    CurrentStatRef.DeathBySpikeCount++;
                    break;
                }

        }
    }

    private void Collectable_OnCollect(PlayerBehavior playerRef, int pickupId)
    {
        if (CurrentStatRef == null)
            return;

        if (playerRef == this.playerRef)
        {
            CurrentStatRef.PickupCount++;
        }
    }

    private void AddPlayerLevelStatsEntry(string levelId) {
        if (!playerStats.ContainsKey(levelId))
        {
            playerStats.Add(levelId, new List<PlayerLevelStats>());
        }

        // The previous visit's entry stays in its list and PreviousStatRef keeps a handle on it.
        // The new entry goes into the level's list, which is created on that level's first visit.
        PreviousStatRef = CurrentStatRef;
        CurrentStatRef = new PlayerLevelStats();
        playerStats[levelId].Add(CurrentStatRef);
    }

    public PlayerLevelStats GetLastLevelStats(string levelId)
    {
        if (playerStats.ContainsKey(levelId))
        {
            // Returns the most recent visit. Count - 1 cannot go out of range because a stored
            // list always has at least one entry; unknown ids give null.
            return playerStats[levelId][playerStats[levelId].Count - 1];
        }

        return null;
    }

    public int GetTotalDeathCount()
    {
        int total = 0;

        foreach (KeyValuePair<string, List<PlayerLevelStats>> levelEntry in playerStats)
        {
            foreach (PlayerLevelStats stats in levelEntry.Value)
            {
                total += stats.DeathByFallCount;
                total += stats.DeathBySpikeCount;
            }
        }

        return total;
    }

    public int GetDeathCountByLevel(string levelId)
    {
        if (!playerStats.ContainsKey(levelId))
            return 0;

        int total = 0;

        foreach (PlayerLevelStats stats in playerStats[levelId])
        {
            total += stats.DeathByFallCount;
            total += stats.DeathBySpikeCount;
        }

        return total;
    }

    public int GetTotalNumberOfVisits(string levelId)
    {
        if (!playerStats.ContainsKey(levelId))
            return 0;

        return playerStats[levelId].Count;
    }

    public float GetAverageBeatPrecision()
    {
        int totalVisits = 0;
        float totalPrecision = 0f;

        foreach (KeyValuePair<string, List<PlayerLevelStats>> levelEntry in playerStats)
        {
            foreach (PlayerLevelStats stats in levelEntry.Value)
            {
                // A visit with no moves has NaN or infinite precision, which fails this range test
                // and is left out. If every visit is left out, totalVisits stays 0 and the result
                // is 0/0, which is NaN.
                if (stats.BeatPrecision >= 0f && stats.BeatPrecision <= 1f)
                {
                    totalPrecision += stats.BeatPrecision;
                    totalVisits++;
                }
            }
        }

        return totalPrecision / totalVisits;
    }

    GUIStyle style = new GUIStyle();
}
