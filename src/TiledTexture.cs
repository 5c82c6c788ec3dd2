using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// An atlas cut into equal tiles, columns by rows from the bottom left, each named in order:
    /// the UVs of a named tile are the corners of its cell.
    /// </summary>
    [Serializable]
    public class TiledTexture
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private int columns;

        [SerializeField]
        private int rows;

        [SerializeField]
        private string[] tiles;

        public string Name => name;

        /// <summary>
        /// The corners of the tile's cell: bottom left, top left, bottom right, top right.
        /// </summary>
        public Vector2[] GetUvs(string tileName)
        {
            int index = Array.IndexOf(tiles, tileName);
            if (index < 0)
            {
                throw new ArgumentException("No tile named " + tileName + " in " + name);
            }
            float width = 1f / columns;
            float height = 1f / rows;
            float left = (index % columns) * width;
            float bottom = (index / columns) * height;
            return new[]
            {
                new Vector2(left, bottom), new Vector2(left, bottom + height),
                new Vector2(left + width, bottom), new Vector2(left + width, bottom + height)
            };
        }
    }
}
