// Stand-in for the Unity engine: Time (a fixed step that the host sets), Debug and Application.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>The fixed step of every frame; the host sets it.</summary>
        public static float fixedStep = 1f / 30f;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime => fixedStep * timeScale;

        public static float unscaledDeltaTime => fixedStep;

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogFormat(string format, params object[] args) => Console.Out.WriteLine(format, args);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>Folders that the host sets (a temp folder in tests).</summary>
        public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;

        public static string streamingAssetsPath { get; set; } = Environment.CurrentDirectory;

        public static string dataPath { get; set; } = Environment.CurrentDirectory;

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }
}
