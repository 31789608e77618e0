using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class LevelConnectionSheet : ScriptableObject {
    /// <summary>
    /// If true, a missing connection returns no level id instead of the fallback level
    /// </summary>
    [Header("Options")]
    public bool GoBackToMenuInsteadOfFallbackLevel;
    /// <summary>
    /// If set to true, then this connection should be ignored when deciding what is the next level
    /// during a transition zone
    /// </summary>
    public bool IgnoreDuringNextLevelLookupInTzone;

    [SerializeField]
    [LevelDataDropdown]
    private string newLevelId = "2018-08-13-13-19-57-511-designerb";
    [SerializeField]
    [LevelDataDropdown]
    private string fallbackLevelId = "2017-01-05-18-16-52-675-designera";
    [SerializeField]
    [LevelDataDropdown]
    private string transitionZoneLevelId = "2018-08-17-00-03-41-936-designerb";

    public string NewLevelId {
        get {
            return newLevelId;
        }
    }

    public string FallbackLevelId {
        get {
            return fallbackLevelId;
        }
    }

    public string TransitionZoneLevelId {
        get {
            return transitionZoneLevelId;
        }
    }

    [SerializeField]
    private List<LevelConnection> connections;

    public List<LevelConnection> Connections {
        get {
            return connections;
        }
    }

    [Header("New connection")]
    [SerializeField]
    [LevelDataDropdown]
    private string from = "2017-01-05-18-16-52-675-designera";
    /// <summary>
    /// Hidden draft fields for building a new connection in the inspector.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private int exitId = 1;
    [SerializeField]
    [LevelDataDropdown]
    private string to = "2017-01-05-18-16-52-675-designera";

    [SerializeField]
    private bool tZone = false;

    /// <summary>
    /// Built lazily from connections on first access and never rebuilt, so later edits to the list
    /// are not picked up.
    /// </summary>
    private Dictionary<string, Dictionary<int, LevelConnection>> connectionDict;

    /// <summary>
    /// Dictionary of all connections, indexed by the Id of their level origin, then by the Id of the LevelFinishTrigger they start from
    /// </summary>
    public Dictionary<string, Dictionary<int, LevelConnection>> ConnectionDict {
        get {
            if (connectionDict == null) {
                connectionDict = new Dictionary<string, Dictionary<int, LevelConnection>>();
                foreach (LevelConnection connection in connections) {
                    if (!connectionDict.ContainsKey(connection.FromLevelId)) {
                        connectionDict.Add(connection.FromLevelId, new Dictionary<int, LevelConnection>());
                    }
                    // A duplicate (level, trigger) pair is logged and skipped, so the first one in
                    // the list wins.
                    if (connectionDict[connection.FromLevelId].ContainsKey(connection.LevelFinishTriggerId)) {
                        Debug.LogErrorFormat("Cannot have multiple connections with the same ID!");
                        continue;
                    }
                    ConnectionDict[connection.FromLevelId].Add(connection.LevelFinishTriggerId, connection);
                }
            }
            return connectionDict;
        }
    }

    public LevelConnectionSheet() {
        connections = new List<LevelConnection>();
    }

    /// <summary>
    /// Chains each level to the next through trigger ids 0 to 2, so any of three exits moves on.
    /// For example, ids A, B, C give six connections.
    /// </summary>
    public LevelConnectionSheet(bool tzone = false, params string[] levelIds) : this()    //constructor generates a sheet from a sequence
    {
        if (levelIds == null) return;
        if (levelIds.Length == 0) return;

        newLevelId = levelIds[0];
        // A generated sequence returns to the menu after its last level instead of going to the
        // fallback level.
        GoBackToMenuInsteadOfFallbackLevel = true;
        // Copies the transition zone from the current GameManager sheet, so GameManager must
        // already exist.
        transitionZoneLevelId = Singleton<GameManager>.Instance.CurrentLevelConnectionSheet.TransitionZoneLevelId;

        for (int i = 1; i < levelIds.Length; i++) {
            for (int j = 0; j < 3; j++) {
                LevelConnection newCon = new LevelConnection(levelIds[i - 1], levelIds[i], j);
                newCon.InsertTransitionZone = tzone;
                connections.Add(newCon);
            }
        }

    }

    /// <summary>
    /// Unlike the string version, this keeps the default transition zone id.
    /// </summary>
    public LevelConnectionSheet(bool tzone = false, params LevelData[] levels) : this()    //constructor generates a sheet from a sequence
    {
        if (levels == null) return;
        if (levels.Length == 0) return;

        newLevelId = levels[0].id;
        GoBackToMenuInsteadOfFallbackLevel = true;
        
        for (int i = 1; i < levels.Length; i++) 
        {
            for (int j = 0; j < 3; j++) 
            {
                LevelConnection newCon = new LevelConnection(levels[i - 1].id, levels[i].id, j);
                newCon.InsertTransitionZone = tzone;
                connections.Add(newCon);
            }
        }
    }

    /// <summary>
    /// Checks whether a connection exists for a given level and LevelFinishTrigger
    /// </summary>
    /// <param name="fromLevelId">LevelFinishTrigger's parent level id</param>
    /// <param name="levelFinishTriggerId">LevelFinishTrigger id</param>
    /// <returns></returns>
    public bool HasConnection(string fromLevelId, int levelFinishTriggerId) {
        // A null or empty id counts as having no connection.
        if (string.IsNullOrEmpty(fromLevelId)) return false;

        if (ConnectionDict.ContainsKey(fromLevelId) &&
            ConnectionDict[fromLevelId].ContainsKey(levelFinishTriggerId)) {
            return true;
        }
        return false;
    }

    public string[] GetAllConnectedLevelIds(string fromLevelId) {
        // Returns null rather than an empty array when the level has no connections.
        if (!ConnectionDict.ContainsKey(fromLevelId)) {
            Debug.LogWarningFormat("No connections found in ConnectionSheet for level with ID {0}", fromLevelId);
            return null;
        }

        List<string> connectedLevels = new List<string>();
        foreach (var connection in ConnectionDict[fromLevelId]) {
            // Ids are deduplicated, since several exits may lead to the same level.
            if (!connectedLevels.Contains(connection.Value.ToLevelId))
                connectedLevels.Add(connection.Value.ToLevelId);
        }

        return connectedLevels.ToArray();
    }

    /// <summary>
    /// Gets the id of the level connected to a given level and LevelFinishTrigger id pair
    /// </summary>
    /// <param name="fromLevelId">Id of the parent level of the given LevelFinishTrigger</param>
    /// <param name="levelFinishTriggerId">LevelFinishTrigger id</param>
    /// <param name="tZoneOverride">Ignores transitio zone connections and goes straight to the next one</param>
    /// <returns>Id of the connected level</returns>
    public string GetTargetLevelId(string fromLevelId, int levelFinishTriggerId, bool tZoneOverride = false) {
        if (string.IsNullOrEmpty(fromLevelId)) { // Entering a brand new level has no fromLevelId
            return FallbackLevelId;
        }

        // We came from the transition zone and we already had an unfinished level, move to it
        if (fromLevelId == TransitionZoneLevelId && Singleton<GameManager>.Instance.PrevLevelId != TransitionZoneLevelId) {
            // Passing true skips the transition zone this time, which stops it looping back to
            // itself.
            return GetTargetLevelId(Singleton<GameManager>.Instance.PrevLevelId, Singleton<GameManager>.Instance.PrevLevelFinishTriggerId, true);
        }

        if (ConnectionDict.ContainsKey(fromLevelId)) {
            if (ConnectionDict[fromLevelId].ContainsKey(levelFinishTriggerId)) {
                // A connection flagged for a transition zone sends the player there first unless
                // tZoneOverride is set.
                if (ConnectionDict[fromLevelId][levelFinishTriggerId].InsertTransitionZone && !tZoneOverride)
                    return TransitionZoneLevelId;
                return ConnectionDict[fromLevelId][levelFinishTriggerId].ToLevelId;
            }
            else {
                Debug.LogErrorFormat("No connection found for level exit trigger with id {0}", levelFinishTriggerId);
            }
        }
        else {
            Debug.LogWarningFormat("No connections found for level {0}. Returning fallback level id.", fromLevelId);
        }

        // An empty string tells the caller to return to the menu.
        if (GoBackToMenuInsteadOfFallbackLevel)
            return string.Empty;

        return FallbackLevelId;
    }
}
