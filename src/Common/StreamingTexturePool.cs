using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Textures asked for by id, made once and kept. The game ships no art here, so each is a
    /// blank placeholder named after its id.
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
    }
}
