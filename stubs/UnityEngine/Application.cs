// Stand-in for UnityEngine.Application
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Application
    {
        internal static string s_DataPath;
        internal static string s_PersistentDataPath;

        /// <summary>The Assets folder: set by the host, else the one beside the program.</summary>
        public static string dataPath { get { return s_DataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static bool isPlaying { get { return true; } }

        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", productName);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // LinuxPlayer in Unity's numbering.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// The name comes from the entry assembly here, while Unity takes it from the player
        /// settings.
        /// </summary>
        public static string productName { get { return Assembly.GetEntryAssembly()?.GetName().Name ?? "Player"; } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        // English in Unity's numbering.
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string version { get { return Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0"; } }
        public static bool IsPlaying(Object obj) { return isPlaying; }
        /// <summary>
        /// This only prints the link, while Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }
}
