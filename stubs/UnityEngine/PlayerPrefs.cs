// Stand-in for UnityEngine.PlayerPrefs
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Int and float preferences kept in PlayerPrefs.json under Application.persistentDataPath: read when first
    /// used and again whenever that path changes; Save writes them.
    /// </summary>
    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_Folder;

        static string FilePath { get => Path.Combine(s_Folder, "PlayerPrefs.json"); }

        // The preferences of the current persistentDataPath, loaded from its file when the path is new.
        static Store Current()
        {
            string folder = Application.persistentDataPath;
            // Changing persistentDataPath drops any unsaved values and loads that folder's file
            // instead, which Unity's single store never does.
            if (s_Store == null || folder != s_Folder)
            {
                s_Folder = folder;
                s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
            }
            return s_Store;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
                return Current().floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
                return Current().ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
                return Current().ints.ContainsKey(key) || Current().floats.ContainsKey(key);
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Store store = Current();
                Directory.CreateDirectory(s_Folder);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock)
            {
                Current().ints.Remove(key);
                Current().floats[key] = value;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Current().floats.Remove(key);
                Current().ints[key] = value;
            }
        }
    }
}
