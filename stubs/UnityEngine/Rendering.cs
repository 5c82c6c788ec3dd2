// Stand-in for the Unity engine's rendering side. Nothing is drawn: textures, sprites,
// materials and canvases keep their values so that the game's code can set and read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void SetPixels32(Color32[] colors) => colors.CopyTo(pixels, 0);

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        public void SetColor(int id, Color color) => colors[id] = color;
        public void SetColor(string name, Color color) => SetColor(Shader.PropertyToID(name), color);
        public Color GetColor(int id) => colors.TryGetValue(id, out Color c) ? c : Color.clear;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public void SetTexture(int id, Texture texture) => textures[id] = texture;
        public void SetTexture(string name, Texture texture) => SetTexture(Shader.PropertyToID(name), texture);
        public Texture GetTexture(string name) => textures.TryGetValue(Shader.PropertyToID(name), out Texture t) ? t : null;
    }

    /// <summary>The root of a drawn interface; its sorting order puts it above or below the others.</summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays its clip for the clip's length of game time.</summary>
    public class Animation : Behaviour
    {
        private float startTime = float.NegativeInfinity;

        public AnimationClip clip { get; set; }

        public bool isPlaying => clip != null && Time.time < startTime + clip.length;

        public bool Play()
        {
            startTime = Time.time;
            return clip != null;
        }

        /// <summary>Plays the named animation for the clip's length.</summary>
        public bool Play(string animation) => Play();

        public void Stop() => startTime = float.NegativeInfinity;
    }

    /// <summary>Static batching joins the meshes under an object for drawing; nothing is drawn here.</summary>
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
