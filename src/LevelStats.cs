using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Results of the current level attempt: time, deaths, pickups and beat precision since the level
/// stood assembled or was restarted. Finishing a level turns them into the recent stats and badges and
/// writes them into the level's save data; loading a level or hub records it as last visited.
/// </summary>
public class LevelStats : Singleton<LevelStats>
{
    private float startTime;
    private int deaths;
    private readonly HashSet<int> pickupIds = new HashSet<int>();
    private int moves;
    private float precisionSum;

    public string LastCompletedLevel { get; private set; }
    public bool RecentBadgeAllPickups { get; private set; }
    public string RecentStatsAllPickups { get; private set; }
    public bool RecentBadgeNoDeath { get; private set; }
    public string RecentStatsNoDeath { get; private set; }
    public bool RecentBadgePerfectBP { get; private set; }
    public string RecentStatsPerfectBP { get; private set; }

    private void OnEnable()
    {
        GameManager.OnAfterLevelInitialized -= HandleLevelInitialized;
        GameManager.OnAfterLevelInitialized += HandleLevelInitialized;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += HandleLevelAssembled;
        LevelFinishTrigger.OnLevelFinishTrigger -= HandleLevelFinish;
        LevelFinishTrigger.OnLevelFinishTrigger += HandleLevelFinish;
        PlayerBehavior.OnPlayerDeath -= HandlePlayerDeath;
        PlayerBehavior.OnPlayerDeath += HandlePlayerDeath;
        PlayerBehavior.OnPlayerMove -= HandlePlayerMove;
        PlayerBehavior.OnPlayerMove += HandlePlayerMove;
        CollectablePickup.OnCollect -= HandleCollect;
        CollectablePickup.OnCollect += HandleCollect;
    }

    private void OnDisable()
    {
        GameManager.OnAfterLevelInitialized -= HandleLevelInitialized;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        LevelFinishTrigger.OnLevelFinishTrigger -= HandleLevelFinish;
        PlayerBehavior.OnPlayerDeath -= HandlePlayerDeath;
        PlayerBehavior.OnPlayerMove -= HandlePlayerMove;
        CollectablePickup.OnCollect -= HandleCollect;
    }

    /// <summary>
    /// Starts a new attempt of the current level.
    /// </summary>
    public void Reset()
    {
        startTime = Time.time;
        deaths = 0;
        pickupIds.Clear();
        moves = 0;
        precisionSum = 0f;
    }

    /// <summary>
    /// The attempt starts once the level stands; the exit that loads the next level is still
    /// counted to the last one.
    /// </summary>
    private void HandleLevelAssembled(string levelId)
    {
        if (levelId == Singleton<GameManager>.Instance.CurrentLevelId)
            Reset();
    }

    private void HandleLevelInitialized(string prevLevelId, string targetLevelId, Vector3 anchorPoint)
    {
        var type = LevelDataHandler.GetLevelData(targetLevelId).type;
        if (type == LevelData.LevelType.level)
            SaveDataHandler.saveData.lastLevelVisitedId = targetLevelId;
        else if (type == LevelData.LevelType.hub)
            SaveDataHandler.saveData.lastHubVisitedId = targetLevelId;
        else
            return;
        SaveDataHandler.EmitChange();
    }

    private void HandlePlayerDeath(Vector3 position, string levelId, bool killedByObject, PlayerBehavior playerRef)
    {
        deaths++;
        // Pickups the player held without a checkpoint come back into the level.
        foreach (var pickupId in playerRef.ListOfPickupIds)
        {
            if (!playerRef.ListOfCheckedPickupIds.Contains(pickupId))
                pickupIds.Remove(pickupId);
        }
    }

    private void HandlePlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming)
    {
        moves++;
        precisionSum += beatPrecision;
    }

    private void HandleCollect(PlayerBehavior playerRef, int pickupId)
    {
        pickupIds.Add(pickupId);
    }

    /// <summary>
    /// Only campaign levels keep results; a record only ever improves.
    /// </summary>
    private void HandleLevelFinish(string currentLevelId, LevelFinishTrigger triggerRef)
    {
        var levelData = LevelDataHandler.GetLevelData(currentLevelId);
        if (levelData.type != LevelData.LevelType.level)
            return;

        int pickups = pickupIds.Count;
        float time = Time.time - startTime;
        float precision = moves > 0 ? precisionSum / moves : 0f;

        LastCompletedLevel = currentLevelId;
        RecentBadgeAllPickups = pickups >= levelData.numberOfPickups;
        RecentStatsAllPickups = pickups + "/" + levelData.numberOfPickups;
        RecentBadgeNoDeath = deaths == 0;
        RecentStatsNoDeath = deaths.ToString();
        RecentBadgePerfectBP = moves > 0 && precision >= 1f;
        RecentStatsPerfectBP = Mathf.RoundToInt(precision * 100f) + "%";

        var save = SaveDataHandler.GetLevelSaveData(currentLevelId);
        save.wasBeaten = true;
        save.completionTime = Math.Min(save.completionTime, time);
        save.totalNumberOfDeaths = Math.Min(save.totalNumberOfDeaths, deaths);
        save.maxPickupsCollected = Math.Max(save.maxPickupsCollected, pickups);
        save.beatPrecisionAverage = Math.Max(save.beatPrecisionAverage, precision);
        save.badgeAllPickups |= RecentBadgeAllPickups;
        save.badgeNoDeath |= RecentBadgeNoDeath;
        save.badgePerfectBP |= RecentBadgePerfectBP;
        SaveDataHandler.EmitChange();
    }
}
