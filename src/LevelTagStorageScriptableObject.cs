/*
 * Persists a tag bitmask per level id, where bit positions follow the tag order in
 * LevelDataTagsScriptableObject. The dictionary is the working copy and is rebuilt lazily from the
 * parallel levelIds and bitmasks arrays. Every mutating method rewrites those arrays through
 * SerializeData, so the asset keeps the change. GetTagBitmask removes an entry whose level data no
 * longer resolves, while GetLevelIdsByTag only skips such levels.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores a dictionary of tags for each level. 
/// </summary>
[CreateAssetMenu(fileName = "LevelTagStorage", menuName = "Scriptable Objects/LevelTagStorage")]
public class LevelTagStorageScriptableObject : SingletonScriptableObject<LevelTagStorageScriptableObject> {

    [SerializeField]
    private Dictionary<string, int> levelDataTagsDict;
    public Dictionary<string, int> LevelDataTagsDict {
        get {
            if(levelDataTagsDict == null) DeserializeData();
            return levelDataTagsDict;
        }
    }


    /// <summary>
    /// Parallel arrays: levelIds[i] pairs with bitmasks[i]. These are the persisted form of the
    /// dictionary.
    /// </summary>
    [SerializeField, HideInInspector]
    private string[] levelIds;
    [SerializeField, HideInInspector]
    private int[] bitmasks;

    public int SetTag(string levelId, string tag, bool hasTag) {
        int tagIndex = SingletonScriptableObject<LevelDataTagsScriptableObject>.Instance.GetTagIndex(tag);
        if(tagIndex >= 0) {
            return SetTag(levelId, tagIndex, hasTag);
        }
        Debug.LogWarningFormat("Tag {0} does not exist", tag);
        return -1;
    }

    /// <summary>
    /// A level matches only when it has every bit of the mask. With mask 0b0010, a level at 0b0110
    /// matches and one at 0b0100 does not; mask 0 matches every level whose data exists.
    /// </summary>
    public string[] GetLevelIdsByTag(int bitmask) {
        List<string> filteredLevelIds = new List<string>();
        foreach (var entry in LevelDataTagsDict) {
            if(LevelDataHandler.GetLevelData(entry.Key) != null && (entry.Value & bitmask) == bitmask) {
                filteredLevelIds.Add(entry.Key);
            }
        }
        return filteredLevelIds.ToArray();
    }

    public int GetTagBitmask(string levelId) {
        if (!LevelDataTagsDict.ContainsKey(levelId)) return 0;
        if(LevelDataHandler.GetLevelData(levelId) == null) {
            // The entry belongs to a level that no longer exists; dropping it also rewrites the
            // serialized arrays.
            RemoveLevelData(levelId);
            return 0;
        }
        return LevelDataTagsDict[levelId];
    }

    public void SetMask(string levelId, int bitmask) {
        if (!LevelDataTagsDict.ContainsKey(levelId)) LevelDataTagsDict.Add(levelId, bitmask);
        else LevelDataTagsDict[levelId] = bitmask;
        SerializeData();
    }

    public void RemoveLevelData(string levelId) {
        if (!LevelDataTagsDict.ContainsKey(levelId)) {
            Debug.LogErrorFormat("There are no tags set for {0}", levelId);
            return;
        }
        LevelDataTagsDict.Remove(levelId);
        SerializeData();
    }

    private int SetTag(string levelId, int tagIndex, bool hasTag) {
        int bitmask = 0;
        if(LevelDataTagsDict.ContainsKey(levelId)) {
            bitmask = LevelDataTagsDict[levelId];
        }

        // Setting a tag ORs in the bit for the tag's index; for index 3, mask 0 becomes 8.
        if (hasTag) bitmask |= 1 << tagIndex;
        else {
            // Clearing uses ~(~mask | bit), which equals mask & ~bit. With mask 10 and index 3 the
            // result is 2, and a bit that is already clear stays clear.
            bitmask = ~bitmask | 1 << tagIndex;
            bitmask = ~bitmask;
        }

        if (LevelDataTagsDict.ContainsKey(levelId))
            LevelDataTagsDict[levelId] = bitmask;
        else
            LevelDataTagsDict.Add(levelId, bitmask);
        SerializeData();
        return bitmask;
    }

    private void SerializeData() {
        levelIds = new string[LevelDataTagsDict.Count];
        bitmasks = new int[LevelDataTagsDict.Count];

        int index = 0;
        foreach (var entry in LevelDataTagsDict) {
            levelIds[index] = entry.Key;
            bitmasks[index] = entry.Value;
            index++;
        }
    }

    private void DeserializeData() {
        levelDataTagsDict = new Dictionary<string, int>();
        // If either array is missing, the dictionary stays empty; a repeated id in levelIds would
        // make Add throw.
        if (levelIds == null | bitmasks == null) return;
        for (int i = 0; i < levelIds.Length; i++) {
            levelDataTagsDict.Add(levelIds[i], bitmasks[i]);
        }
    }
}
