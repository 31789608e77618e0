/*
 * Holds the player's whole save: totals, last visited level and hub, a LevelSaveData entry for
 * each level played, and named gameplay flags. Code works on flags through FlagsDict, while the
 * Flags array exists for the serializer, and OnBeforeSerialize and OnAfterDeserialize copy between
 * the two. ContinueLevelId and NextLevelId work out where the player resumes from these fields,
 * the flag read by GameWasBeaten and the campaign connection sheet. Save writes to the path that
 * SaveDataHandler gives.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Sirenix.OdinInspector;
using System;
using System.Linq;

[System.Serializable]
[XmlRoot("SaveData")]
public class SaveData : GenericJsonClass<SaveData, UnityFileStorage>
{
    #region Fields
    [XmlElement("name"), ShowInInspector]
    public string name;

    [XmlElement("totalPlaytime"), ShowInInspector]
    public float totalPlaytime;

    [XmlElement("totalDeaths"), ShowInInspector]
    public int totalDeaths;

    [XmlElement("lastLevelVisited"), ShowInInspector]
    public string lastLevelVisitedId;

    [XmlElement("lastHubVisited"), ShowInInspector]
    public string lastHubVisitedId;

    [XmlArray("levelSaveData"), ShowInInspector]
    public LevelSaveData[] levelSaveData;

    [XmlArray("flags"), XmlArrayItem("flag")]
    public GameplayFlag[] Flags;

    [ShowInInspector]
    public Dictionary<string, GameplayFlag> FlagsDict { get; private set; }
    #endregion

    #region Properties
    /// <summary>
    /// The level that the player should continue from
    /// </summary>
    [ShowInInspector]
    public string ContinueLevelId {
        get {
            // Before the flag is set, the last level comes first and the hub is the fallback;
            // after it, the order flips. Empty strings count as missing, and null is returned when
            // both are empty.
            if (!GameWasBeaten)
            {
                // If the game wasn't beaten, the player should continue on their level
                var hasLastLevelVisited = !string.IsNullOrEmpty(lastLevelVisitedId);

                if (hasLastLevelVisited)
                    return lastLevelVisitedId;

                var hasLastHubVisited = !string.IsNullOrEmpty(lastHubVisitedId);

                if (hasLastHubVisited)
                    return lastHubVisitedId;
            }
            else
            {
                // If the game was beaten, the player goes to the hub
                var hasLastHubVisited = !string.IsNullOrEmpty(lastHubVisitedId);

                if (hasLastHubVisited)
                    return lastHubVisitedId;

                var hasLastLevelVisited = !string.IsNullOrEmpty(lastLevelVisitedId);

                if (hasLastLevelVisited)
                    return lastLevelVisitedId;
            }

            return null;
        }
    }

    /// <summary>
    /// Get the ID of the next level that is ahead of the last level beaten
    /// </summary>
    [ShowInInspector]
    public string NextLevelId {
        get {
            if (GameWasBeaten) {
                return null;
            }

            // Campaign order is the order of FromLevelId entries in the connection sheet, keeping
            // only those whose data type is level.
            var campaignLevels = GameManager.Instance.CampaignLevelConnectionSheet.Connections
                .Select(conn => LevelDataHandler.GetLevelData(conn.FromLevelId)
                ).Where(data => data.type == LevelData.LevelType.level).ToList();

            // FindLastIndex gives -1 when no level is beaten, so the first level is next. With
            // four levels and index 3 beaten, 3 + 1 reaches the count and null is returned.
            var lastBeaten = campaignLevels.FindLastIndex(x => SaveDataHandler.GetLevelSaveData(x.id).wasBeaten);

            if (lastBeaten + 1 >= campaignLevels.Count) {
                return null;
            } else {
                return campaignLevels[lastBeaten + 1].id;
            }
        }
    }

    [ShowInInspector]
    public bool GameWasBeaten {
        get {
            return SaveDataHandler.saveData.GetFlag("finnish_last_level");
        }
    }
    #endregion

    #region Methods
    public void SetName(string name) {
        this.name = name;
    }

    public LevelSaveData GetLevelSaveData(string levelId) {
        // A linear search; a miss grows the array by one with a fresh entry and returns it, so the
        // entry exists in memory but reaches disk only on the next save.
        foreach (var entry in levelSaveData) {
            if (entry.levelId == levelId) {
                return entry;
            }
        }

        // Resize array and add new entry
        var arrayReplace = new LevelSaveData[levelSaveData.Length + 1];
        levelSaveData.CopyTo(arrayReplace, 0);
        levelSaveData = arrayReplace;
        levelSaveData[levelSaveData.Length - 1] = new LevelSaveData(levelId);

        return levelSaveData[levelSaveData.Length - 1];
    }

    public bool GetFlag(string id) {
        // A flag that was never set reads as false.
        return FlagsDict.ContainsKey(id) && FlagsDict[id].IsOn;
    }

    public void SetFlag(string id, bool notify = true) {
        if (!FlagsDict.ContainsKey(id)) {
            FlagsDict.Add(id, new GameplayFlag(id));
        }

        FlagsDict[id].Set();

        // With notify true, each call writes the save file through EmitChange and raises OnChange;
        // pass false to set several flags before a single emit.
        if (notify) {
            SaveDataHandler.EmitChange();
        }
    }

    public void Save() {
        Save(SaveDataHandler.SaveDataFilename);
    }
    #endregion

    #region Serialization
    public SaveData() {
        totalPlaytime = 0;
        totalDeaths = 0;
        lastLevelVisitedId = "";
        lastHubVisitedId = "";
        Flags = new GameplayFlag[0];
        FlagsDict = new Dictionary<string, GameplayFlag>();
        levelSaveData = new LevelSaveData[0];
    }

    public override void OnBeforeSerialize() {
        base.OnBeforeSerialize();
        if (FlagsDict == null) {
            return;
        }

        Flags = new GameplayFlag[FlagsDict.Count];
        int i = 0;
        foreach (var keyval in FlagsDict) {
            // Each flag is rebuilt from its key and IsOn value alone.
            Flags[i] = new GameplayFlag(keyval.Key, keyval.Value.IsOn);
            i++;
        }
    }

    public override void OnAfterDeserialize() {
        base.OnAfterDeserialize();
        FlagsDict = new Dictionary<string, GameplayFlag>();
        if (Flags == null) {
            return;
        }

        if (Flags.Length < 1) {
            return;
        }

        foreach (var flag in Flags) {
            // Dictionary.Add throws if two saved flags share an Id.
            FlagsDict.Add(flag.Id, flag);
        }
    }
    #endregion
}
