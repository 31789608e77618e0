// Stand-in for UnityEngine.Screen
namespace UnityEngine
{
    /// <summary>A 1920x1080 display; SetResolution changes the window size and Engine.Reset sets it back.</summary>
    public sealed class Screen
    {
        static Screen()
        {
            Engine.OnReset += () =>
            {
                width = 1920;
                height = 1080;
                fullScreen = true;
                orientation = default;
            };
        }

        public static Resolution currentResolution { get => new Resolution { width = 1920, height = 1080, refreshRate = 60 }; }
        public static float dpi { get => 96f; }
        public static bool fullScreen { get; set; } = true;
        public static int height { get; private set; } = 1080;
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
        public static int width { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
