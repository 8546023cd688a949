// Stand-in for the engine's Time, driven by the stand-in frame loop (never the wall clock).
namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Time, s_FixedTime, s_UnscaledTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixed;
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        /// <summary>
        /// Unsmoothed here: the last frame's delta, where Unity averages.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// Frame-loop time here, not Unity's real clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_UnscaledTime = 0.0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixed = false; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }
    }
}
