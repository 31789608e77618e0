/*
 * Keeps a table from scene file path to level id, saved as JSON in streaming assets, so a scene
 * can be matched to its level without loading every level file. At run time the table lives in a
 * Hashtable, and the serialization callbacks copy it to and from the parallel keys and values
 * arrays. The shared instance is loaded lazily on the first read of CurrentLevelDataIndex. Edits
 * through AddHashSet and RemoveHashSet write the file at once, but only outside play mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages an index file that is used to link scene file ids to level data
/// </summary>
[XmlRoot("LevelDataIndex")]
public class LevelDataIndex : GenericJsonClass<LevelDataIndex, UnityFileStorage>, ISerializationCallbackReceiver
{
    #region Editor defined
    static string levelDataIndexFilePath = "Data/levelDataIndex.json";
    #endregion

    #region Static
    static LevelDataIndex levelDataIndex;
    public static LevelDataIndex CurrentLevelDataIndex {
        get {
            if (levelDataIndex == null) {
                // If Load gives null, the field stays null and the next read tries the file again.
                levelDataIndex = LevelDataIndex.Load(LevelDataIndexFilePath);
            }
            return levelDataIndex;
        }
        private set { levelDataIndex = value; }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Not written to the file; OnAfterDeserialize or UpdateHashTable must build it before
    /// GetLevelId or the other members use it.
    /// </summary>
    [NonSerialized, XmlIgnore]
    System.Collections.Hashtable levelDataHashTable;

    [XmlArray("keys"), XmlArrayItem("key")]
    public string[] keys;

    [XmlArray("values"), XmlArrayItem("value")]
    public string[] values;
    #endregion

    #region Properties
    [XmlIgnore]
    public System.Collections.Hashtable LevelDataHashTable {
        get { return levelDataHashTable; }
        set { levelDataHashTable = value; }
    }

    public static string LevelDataIndexFilePath => Path.Combine(Application.streamingAssetsPath, levelDataIndexFilePath);
    #endregion

    #region Methods
    /// <summary>
    /// Get level id from a scene file name
    /// </summary>
    public bool GetLevelId(string sceneFilePath, out string levelId) {
        if (LevelDataHashTable.ContainsKey(sceneFilePath)) {
            levelId = LevelDataHashTable[sceneFilePath] as string;
            return true;
        } else {
            levelId = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// Update the HashTable to a new Dictionary
    /// </summary>
    /// <param name="levelDataDict"></param>
    public void UpdateHashTable( Dictionary<string, LevelData> levelDataDict) {
        var table = new System.Collections.Hashtable();
        foreach (var keyval in levelDataDict) {
            // When two levels share a scene path, the one met first in the dictionary's
            // enumeration keeps it and the other is only logged.
            if (table.ContainsKey(keyval.Value.scenePath)) {
                Debug.LogFormat("Found duplicate scenePath: {0} {1}", keyval.Key, keyval.Value.scenePath);
            } else {
                table.Add(keyval.Value.scenePath, keyval.Key);
            }
        }

        Debug.LogFormat("Updated LevelDataHashTable ({0} entries)", table.Count);
        LevelDataHashTable = table;
    }

    /// <summary>
    /// Add a new LevelData into the hashtable
    /// </summary>
    public void AddHashSet(LevelData data) {
        // Hashtable.Add throws if the scene path is already present, so this only adds and never
        // replaces.
        LevelDataHashTable.Add(data.scenePath, data.id);
        Save();
    }

    /// <summary>
    /// Remove a LevelData from the hashtable
    /// </summary>
    /// <param name="data"></param>
    public void RemoveHashSet(LevelData data) {
        if (LevelDataHashTable.ContainsKey(data.scenePath)) {
            LevelDataHashTable.Remove(data.scenePath);
            Save();
        }
    }

    public void Save() {
        // In play mode nothing is written, so changes made then through AddHashSet and
        // RemoveHashSet stay in memory only.
        if (Application.isPlaying) {
            Debug.LogErrorFormat("Can't save during play mode");
            return;
        }

        Save(LevelDataIndexFilePath);
    }
    #endregion

    #region Serialization
    public override void OnBeforeSerialize() {
        // keys[i] and values[i] form one pair; their order follows the Hashtable's enumeration,
        // not the order of insertion.
        keys = new string[LevelDataHashTable.Count];
        values = new string[LevelDataHashTable.Count];

        int index = 0;
        foreach (System.Collections.DictionaryEntry entry in LevelDataHashTable) {
            keys[index] = entry.Key.ToString();
            values[index] = entry.Value.ToString();
            index++;
        }

        Debug.LogFormat("Serialized {0} entries", keys.Length);
    }

    public override void OnAfterDeserialize() {
        // The table is made even when the arrays are absent, so a file without them still gives a
        // usable empty index.
        levelDataHashTable = new System.Collections.Hashtable();

        if (keys == null | values == null) {
            return;
        }

        for (int i = 0; i < keys.Length; i++) {
            LevelDataHashTable.Add(keys[i], values[i]);
        }

        Debug.LogFormat("Deserialized {0} entries", LevelDataHashTable.Count);
    }
    #endregion
}
