using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Textures asked for by id, made once and kept. The game ships no art here, so each is a
    /// blank placeholder named after its id. Textures made from image files are new each time and
    /// belong to the caller.
    /// </summary>
    public static class StreamingTexturePool
    {
        private static readonly Dictionary<string, Texture2D> TEXTURES = new Dictionary<string, Texture2D>();

        public static Texture2D RequestTexture(string id)
        {
            if (!TEXTURES.TryGetValue(id, out Texture2D texture))
            {
                texture = new Texture2D(2, 2) { name = id };
                TEXTURES[id] = texture;
            }
            return texture;
        }

        /// <summary>
        /// A new texture of the image in the file, named after the file.
        /// </summary>
        public static Texture2D CreateTextureFromFile(string path)
        {
            var texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }
    }
}
