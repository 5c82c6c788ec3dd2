using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps the scene's tiled atlases by name.
    /// </summary>
    public class TiledTexturePool : MonoBehaviour
    {
        private static readonly Dictionary<string, TiledTexture> TEXTURES = new Dictionary<string, TiledTexture>();

        [SerializeField]
        private TiledTexture[] textures;

        private void Awake()
        {
            foreach (TiledTexture texture in textures)
            {
                TEXTURES[texture.Name] = texture;
            }
        }

        /// <summary>
        /// Null when no atlas has the name.
        /// </summary>
        public static TiledTexture GetTiledTexture(string textureName)
        {
            return TEXTURES.TryGetValue(textureName, out TiledTexture texture) ? texture : null;
        }
    }
}
