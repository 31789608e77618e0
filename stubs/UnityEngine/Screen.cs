// Stand-in for UnityEngine.Screen
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// A 1920x1080 display. The window size and fullscreen that SetResolution sets are kept in Screen.json under
    /// Application.persistentDataPath, as the player keeps them between runs: read when first used, again whenever
    /// that path changes and after Engine.Reset (a restart), written on each change.
    /// </summary>
    public sealed class Screen
    {
        sealed class Settings
        {
            public int width { get; set; } = 1920;
            public int height { get; set; } = 1080;
            public bool fullScreen { get; set; } = true;
        }

        static Settings s_Settings;
        static string s_Folder;

        static Screen()
        {
            Engine.OnReset += () =>
            {
                s_Folder = null;
                orientation = default;
            };
        }

        static string FilePath { get => Path.Combine(s_Folder, "Screen.json"); }

        // The settings of the current persistentDataPath, loaded from its file when the path is new.
        static Settings Current()
        {
            string folder = Application.persistentDataPath;
            if (folder != s_Folder)
            {
                s_Folder = folder;
                s_Settings = File.Exists(FilePath) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(FilePath)) : new Settings();
            }
            return s_Settings;
        }

        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Settings)); }

        // In fullscreen the display runs at the size last set; in a window it stays at the desktop's.
        public static Resolution currentResolution
        {
            get => fullScreen ? new Resolution { width = width, height = height, refreshRate = 60 } : new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        }
        public static float dpi { get => 96f; }
        public static bool fullScreen
        {
            get => Current().fullScreen;
            set
            {
                Current().fullScreen = value;
                Save();
            }
        }
        public static int height { get => Current().height; }
        public static ScreenOrientation orientation { get; set; }
        public static Resolution[] resolutions
        {
            get => new[]
            {
                new Resolution { width = 1280, height = 720, refreshRate = 60 },
                new Resolution { width = 1600, height = 900, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            };
        }
        public static int width { get => Current().width; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Settings settings = Current();
            settings.width = width;
            settings.height = height;
            settings.fullScreen = fullscreen;
            Save();
        }
    }
}
