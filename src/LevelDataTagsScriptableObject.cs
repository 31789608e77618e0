/*
 * Asset holding a serialized array of tag names, 32 slots by default, whose positions are the bit
 * indices used in level tag bitmasks; lookups turn a name into its index or a mask back into
 * names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDataTags", menuName = "Scriptable Objects/LevelDataTags")]
public class LevelDataTagsScriptableObject : SingletonScriptableObject<LevelDataTagsScriptableObject> {

    [SerializeField]
    private string[] tags = new string[32];
    public string[] Tags => tags;

    public int TagCount => tags.Length;

    public int GetTagIndex(string tag) {
        for(int i = 0; i < tags.Length; i++) {
            if (string.Compare(tags[i], tag) == 0) return i;
        }
        Debug.LogWarningFormat("Tag {0} does not exist", tag);
        return -1;
    }

    /// <summary>
    /// Bit i selects tags[i]; mask 5 (binary 101) yields tags[0] and tags[2].
    /// </summary>
    public string[] GetTags(int bitmask) {
        List<string> tagNames = new List<string>();
        for (int i = 0; i < 32; i++) {
            if ((bitmask & 1) == 1) {
                tagNames.Add(tags[i]);
            }
            bitmask >>= 1;
        }

        return tagNames.ToArray();
    }
}
