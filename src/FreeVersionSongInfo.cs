/*
 * An asset that lists a cover image and BPM for each level. It is loaded from Resources again on
 * every Instance access, and GetSong looks up an entry by level id.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu, System.Serializable]
public class FreeVersionSongInfo : ScriptableObject
{
    public static FreeVersionSongInfo Instance { get { return Resources.Load<FreeVersionSongInfo>("Data/FreeVersion/FreeVersionSongInfo"); } }

    public Entry[] entries = new Entry[] { };

    public Entry GetSong(string levelId)
    {
        try
        {
            // First throws when no entry matches, which includes an empty array. The catch turns
            // that into the shared Default entry, whose BPM is "???".
            return entries.First(e => e.levelId == levelId);
        }
        catch (System.InvalidOperationException)
        {
            return Default;
        }
    }

    public static Entry Default = new Entry
    {
        levelId = "",
        BPM = "???",
        coverImage = null
    };

    [System.Serializable]
    public class Entry
    {
        [LevelDataDropdown]
        public string levelId;

        public Sprite coverImage;
        public string BPM;
    }
}
