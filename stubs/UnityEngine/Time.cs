// Stand-in for UnityEngine.Time
namespace UnityEngine
{
    public class Time
    {
        internal const double FrameStep = 1.0 / 60.0;
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;

        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// Follows the fixed frame step here, not the wall clock Unity reads.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }

        /// <summary>One fixed frame: unscaled time runs on, game time by timeScale.</summary>
        internal static void Advance()
        {
            s_FrameCount++;
            // Every frame lasts exactly 1/60 s here, while Unity measures the real time between
            // frames.
            s_UnscaledDeltaTime = (float)FrameStep;
            s_UnscaledTime += FrameStep;
            s_DeltaTime = (float)(FrameStep * s_TimeScale);
            s_Time += FrameStep * s_TimeScale;
        }

        internal static void ResetClock()
        {
            s_Time = s_UnscaledTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }
    }
}
