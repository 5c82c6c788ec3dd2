// Stand-in for the Unity engine: Time (a fixed step that the host sets), Debug and Application.
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed step of every frame; the host sets it.</summary>
        public static float fixedStep = 1f / 30f;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime => fixedStep * timeScale;

        public static float unscaledDeltaTime => fixedStep;

        public static float time { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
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

        /// <summary>
        /// Not part of Unity: the web server on this machine that opened pages go to. A page's own
        /// server is replaced by it, so no address that the code names is reached.
        /// </summary>
        public static string webServer { get; set; } = "http://localhost";

        public static void OpenURL(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                url = webServer.TrimEnd('/') + uri.PathAndQuery;
            }
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }
}
