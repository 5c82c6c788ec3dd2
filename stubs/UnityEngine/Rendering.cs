// Stand-in for the Unity engine's rendering side. Nothing is drawn: textures, sprites,
// materials and canvases keep their values so that the game's code can set and read them. The
// screen has a fixed size, orthographic cameras map it onto the world, and the cursor keeps the
// texture it was given.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        BGRA32 = 14,
    }

    public enum TextureWrapMode
    {
        Clamp = 1,
    }

    public enum FilterMode
    {
        Bilinear = 1,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        private static readonly byte[] PNG_SIGNATURE = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Takes the size of a PNG image (from its header; the pixels are not decoded, since
        /// nothing is drawn). False, with the texture unchanged, for anything else.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || !new ReadOnlySpan<byte>(data, 0, 8).SequenceEqual(PNG_SIGNATURE))
            {
                return false;
            }
            width = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(data, 16, 4));
            height = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(data, 20, 4));
            pixels = new Color32[width * height];
            return true;
        }

        public void SetPixels32(Color32[] colors) => colors.CopyTo(pixels, 0);

        /// <summary>
        /// Makes this texture an atlas of the textures, placed in rows left to right with the
        /// padding between them within the maximum size, and returns each one's place in UV
        /// coordinates. The atlas's sides are powers of two; the pixels are not copied, since
        /// nothing is drawn.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            var places = new Rect[textures.Length];
            int x = 0;
            int y = 0;
            int rowHeight = 0;
            int usedWidth = 1;
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D texture = textures[i];
                if (x > 0 && x + texture.width > maximumAtlasSize)
                {
                    x = 0;
                    y += rowHeight + padding;
                    rowHeight = 0;
                }
                places[i] = new Rect(x, y, texture.width, texture.height);
                x += texture.width + padding;
                rowHeight = Math.Max(rowHeight, texture.height);
                usedWidth = Math.Max(usedWidth, x - padding);
            }

            width = Math.Min(NextPowerOfTwo(usedWidth), maximumAtlasSize);
            height = Math.Min(NextPowerOfTwo(Math.Max(1, y + rowHeight)), maximumAtlasSize);
            pixels = new Color32[width * height];
            for (int i = 0; i < places.Length; i++)
            {
                Rect place = places[i];
                places[i] = new Rect(place.x / width, place.y / height, place.width / width, place.height / height);
            }
            return places;
        }

        private static int NextPowerOfTwo(int value)
        {
            int power = 1;
            while (power < value)
            {
                power *= 2;
            }
            return power;
        }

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
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();

        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => floats.TryGetValue(Shader.PropertyToID(name), out float value) ? value : 0f;
        public void SetColor(int id, Color color) => colors[id] = color;
        public void SetColor(string name, Color color) => SetColor(Shader.PropertyToID(name), color);
        public Color GetColor(int id) => colors.TryGetValue(id, out Color c) ? c : Color.clear;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public void SetTexture(int id, Texture texture) => textures[id] = texture;
        public void SetTexture(string name, Texture texture) => SetTexture(Shader.PropertyToID(name), texture);
        public Texture GetTexture(string name) => textures.TryGetValue(Shader.PropertyToID(name), out Texture t) ? t : null;
        public void SetVector(string name, Vector4 vector) => vectors[Shader.PropertyToID(name)] = vector;
        public Vector4 GetVector(string name) => vectors.TryGetValue(Shader.PropertyToID(name), out Vector4 v) ? v : default;
    }

    /// <summary>The root of a drawn interface; its sorting order puts it above or below the others.</summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        /// <summary>Canvases lay out their elements for drawing; nothing is laid out here.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
        public bool enabled { get; set; } = true;
    }

    /// <summary>Draws a mesh; its sorting layer orders it among the sprites.</summary>
    public class MeshRenderer : Renderer
    {
        public string sortingLayerName { get; set; } = "Default";
    }

    /// <summary>An orthographic camera: its size is half the height of the view in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        private float WorldUnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// The world point shown at that screen pixel: the screen's centre is the camera's
        /// position; z is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(
                origin.x + (position.x - Screen.width * 0.5f) * WorldUnitsPerPixel,
                origin.y + (position.y - Screen.height * 0.5f) * WorldUnitsPerPixel,
                origin.z + position.z);
        }

        /// <summary>The screen pixel that shows the world point, the inverse of ScreenToWorldPoint.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(
                Screen.width * 0.5f + (position.x - origin.x) / WorldUnitsPerPixel,
                Screen.height * 0.5f + (position.y - origin.y) / WorldUnitsPerPixel,
                position.z - origin.z);
        }
    }

    /// <summary>The game's window, of a fixed size in pixels.</summary>
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public enum CursorMode
    {
        Auto = 0,
    }

    /// <summary>The hardware cursor: the texture it shows.</summary>
    public static class Cursor
    {
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D cursorTexture, Vector2 cursorHotspot, CursorMode cursorMode)
        {
            texture = cursorTexture;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Nothing is drawn, so there is no layout to bring up to date.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }

        /// <summary>Loop plays the clip again at its end, until it is stopped.</summary>
        public WrapMode wrapMode { get; set; }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    /// <summary>Plays its clip for the clip's length of game time.</summary>
    public class Animation : Behaviour
    {
        private float startTime = float.NegativeInfinity;

        // Serialized, so that an instantiated copy keeps its clip.
        [SerializeField]
        private AnimationClip clipValue;

        public AnimationClip clip
        {
            get => clipValue;
            set => clipValue = value;
        }

        public bool isPlaying => clip != null && (clip.wrapMode == WrapMode.Loop ? startTime > float.NegativeInfinity : Time.time < startTime + clip.length);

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
