// Stand-in for the engine's Application, Screen, Resolution, QualitySettings, Cursor and Resources.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always English here; Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only sets Engine.QuitRequested; Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Logs and records the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.LastOpenedUrl = url; Debug.Log("OpenURL: " + url); }
    }

    public enum SystemLanguage
    {
        English = 10, French = 14, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34,
        ChineseSimplified = 40, ChineseTraditional = 41
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, Windowed = 3 }

    public partial struct RefreshRate
    {
        internal uint numerator, denominator;
        public double value => denominator == 0 ? 0.0 : (double)numerator / denominator;
    }

    public partial struct Resolution
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public RefreshRate refreshRateRatio { get; internal set; }
    }

    public static partial class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// A fixed list of three 60 Hz modes, not the display's own modes as in Unity.
        /// </summary>
        public static Resolution[] resolutions => new[] { Res(1280, 720), Res(1600, 900), Res(1920, 1080) };
        static Resolution Res(int w, int h) => new Resolution { width = w, height = h, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            Screen.width = width; Screen.height = height; fullScreenMode = fullscreenMode;
        }
        internal static void Reset() { width = 1920; height = 1080; fullScreenMode = FullScreenMode.FullScreenWindow; }
    }

    public static partial class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static partial class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public static partial class Random
    {
        /// <summary>
        /// Fixed seed, so every run yields the same sequence, unlike Unity's seeding at startup.
        /// </summary>
        internal static System.Random s_Random = new System.Random(12345);
        public static float value => (float)s_Random.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? s_Random.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public partial struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
