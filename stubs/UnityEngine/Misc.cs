// Stand-in for the Unity engine: video, scenes, the keyboard, the mouse buttons, the pointer's
// position and the scroll wheel. The host or a test presses keys and moves the mouse.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play() => isPlaying = gameObject.activeInHierarchy;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        private static readonly List<string> unloaded = new List<string>();
        private static readonly Dictionary<string, System.Func<GameObject>> builders = new Dictionary<string, System.Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>Scenes unloaded so far, in order.</summary>
        public static IReadOnlyList<string> Unloaded => unloaded;

        /// <summary>The host's stand-in for a scene file: what makes that scene's objects when it loads.</summary>
        public static void Register(string sceneName, System.Func<GameObject> build) => builders[sceneName] = build;

        /// <summary>Makes the scene's objects when the host holds them (under the scene's name), else only tells that it was asked for.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("Scene loaded (" + mode + "): " + sceneName);
            if (builders.TryGetValue(sceneName, out System.Func<GameObject> build) && !loaded.ContainsKey(sceneName))
            {
                loaded[sceneName] = build();
            }
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            unloaded.Add(sceneName);
            Debug.Log("Scene unloaded: " + sceneName);
            if (loaded.Remove(sceneName, out GameObject root))
            {
                Object.Destroy(root);
            }
            return new AsyncOperation();
        }

        internal static void Clear()
        {
            unloaded.Clear();
            builders.Clear();
            loaded.Clear();
        }
    }
}

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
    }

    /// <summary>
    /// Keys held down; Press holds a key for the next frame only, and letting go of a held key
    /// (Hold with false) brings it up on the next frame. The pointer stays where the host last
    /// moved it (screen pixels); a scroll turns the wheel for the next frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static int pressFrame = -1;
        private static int releaseFrame = -1;
        private static float scroll;
        private static int scrollFrame = -1;

        public static void Press(KeyCode key)
        {
            if (pressFrame != Time.frameCount + 1)
            {
                pressed.Clear();
            }
            pressed.Add(key);
            pressFrame = Time.frameCount + 1;
        }

        public static void Hold(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
                if (releaseFrame != Time.frameCount + 1)
                {
                    released.Clear();
                }
                released.Add(key);
                releaseFrame = Time.frameCount + 1;
            }
        }

        /// <summary>Turns the scroll wheel by that much for the next frame.</summary>
        public static void Scroll(float amount)
        {
            scroll = amount;
            scrollFrame = Time.frameCount + 1;
        }

        private static bool PressedNow(KeyCode key) => Time.frameCount == pressFrame && pressed.Contains(key);

        public static bool GetKey(KeyCode key) => held.Contains(key) || PressedNow(key);

        public static bool GetKeyDown(KeyCode key) => PressedNow(key);

        /// <summary>The pointer's position on the screen, in pixels; the host or a test moves it.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Button 0 is KeyCode.Mouse0, 1 is Mouse1, as the engine maps them.</summary>
        public static bool GetMouseButtonDown(int button) => PressedNow(KeyCode.Mouse0 + button);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetKeyUp(KeyCode key) => Time.frameCount == releaseFrame && released.Contains(key);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Only the "Mouse ScrollWheel" axis turns: by the scroll of this frame.</summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" && Time.frameCount == scrollFrame ? scroll : 0f;

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            mousePosition = Vector3.zero;
            scrollFrame = -1;
        }
    }
}
