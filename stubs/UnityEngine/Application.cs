// Stand-in for UnityEngine.Application, Time, Screen and SystemInfo (Unity engine absent): headless environment values.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        private static string _tempDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get; internal set; }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Unlike Unity's fixed per-app folder, this reads UNITY_PERSISTENT_DATA_PATH, or else a
        /// temp folder chosen once per process, and creates the directory if needed.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    _tempDataPath ??= Path.Combine(Path.GetTempPath(), "unity-persistent-" + Guid.NewGuid().ToString("N"));
                    path = _tempDataPath;
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string version
        {
            get
            {
                Assembly game = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "Assembly-CSharp");
                Version v = game?.GetName().Version ?? new Version(1, 0, 0);
                return $"{v.Major}.{v.Minor}.{Math.Max(v.Build, 0)}";
            }
        }

        public static void Quit() => EngineLoop.IsQuitting = true;

        /// <summary>
        /// Only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL (no browser in the stand-in): " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ResetEvents() => logMessageReceived = null;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 320f;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Headless stand-in";
        public static int graphicsMemorySize => 0;
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
    }

    public static class LayerMask
    {
        private static readonly System.Collections.Generic.List<string> _layers =
            new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// An unknown name is added as a new layer while fewer than 32 exist, where Unity returns
        /// -1 for a layer that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int index = _layers.IndexOf(layerName);
            if (index < 0 && _layers.Count < 32)
            {
                _layers.Add(layerName);
                index = _layers.Count - 1;
            }
            return index;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Portuguese,
        Russian,
        Spanish,
        Unknown
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
