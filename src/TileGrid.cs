using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The school lot's grid of tiles.
    /// </summary>
    public class TileGrid
    {
        private readonly Tile[,] tiles;

        public TileGrid(int columnCount, int rowCount)
        {
            ColumnCount = columnCount;
            RowCount = rowCount;
            tiles = new Tile[columnCount, rowCount];
            for (int x = 0; x < columnCount; x++)
            {
                for (int y = 0; y < rowCount; y++)
                {
                    tiles[x, y] = new Tile(x, y);
                }
            }
        }

        public int ColumnCount { get; }

        public int RowCount { get; }

        /// <summary>
        /// NONE outside the lot.
        /// </summary>
        public Option<Tile> GetTileAsOption(int x, int y)
        {
            return Option<Tile>.AsOption(GetTile(x, y));
        }

        /// <summary>
        /// The tile that covers the world position (see GridCell); null outside the lot.
        /// </summary>
        public Tile ResolveTileAtWorld(Vector3 worldPosition)
        {
            return GetTile(Mathf.FloorToInt(worldPosition.x), Mathf.FloorToInt(worldPosition.y));
        }

        public Option<Tile> ResolveTileAtWorldAsOption(Vector3 worldPosition)
        {
            return Option<Tile>.AsOption(ResolveTileAtWorld(worldPosition));
        }

        /// <summary>
        /// Null outside the lot.
        /// </summary>
        public Tile GetTile(int x, int y)
        {
            if (x < 0 || y < 0 || x >= ColumnCount || y >= RowCount)
            {
                return null;
            }
            return tiles[x, y];
        }
    }
}
