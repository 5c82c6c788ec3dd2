using Common;
using Common.Math;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The school lot's grid of tiles, laid on the world one world unit a tile from the origin
    /// (its WorldGrid).
    /// </summary>
    public class TileGrid
    {
        private const float TILE_WORLD_SIZE = 1f;

        /// <summary>The four tiles that a step reaches in the path searches' graph.</summary>
        private static readonly (int, int)[] NEIGHBOUR_OFFSETS = { (1, 0), (-1, 0), (0, 1), (0, -1) };

        private readonly Tile[,] tiles;

        public TileGrid(int columnCount, int rowCount)
        {
            ColumnCount = columnCount;
            RowCount = rowCount;
            WorldGrid = new WorldGrid(columnCount, rowCount, TILE_WORLD_SIZE, TILE_WORLD_SIZE);
            tiles = new Tile[columnCount, rowCount];
            for (int x = 0; x < columnCount; x++)
            {
                for (int y = 0; y < rowCount; y++)
                {
                    tiles[x, y] = new Tile(x, y, WorldGrid.GetCell(x, y));
                }
            }
            foreach (Tile tile in tiles)
            {
                foreach ((int dx, int dy) in NEIGHBOUR_OFFSETS)
                {
                    Tile neighbour = GetTile(tile.Position.x + dx, tile.Position.y + dy);
                    if (neighbour != null)
                    {
                        tile.Handle.Neighbours.Add(neighbour.Handle);
                    }
                }
            }
        }

        public int ColumnCount { get; }

        public int RowCount { get; }

        public WorldGrid WorldGrid { get; }

        public float TileWorldWidth => WorldGrid.CellWidth;

        public float TileWorldHeight => WorldGrid.CellHeight;

        /// <summary>
        /// The tile under the world point; null off the lot.
        /// </summary>
        public Tile ResolveTileAtWorld(Vector3 position)
        {
            int2 coordinate = WorldGrid.GetWorldCoordinate(position);
            return GetTile(coordinate.x, coordinate.y);
        }

        public Option<Tile> ResolveTileAtWorldAsOption(Vector3 worldPosition)
        {
            return Option<Tile>.AsOption(ResolveTileAtWorld(worldPosition));
        }

        /// <summary>
        /// Null outside the lot.
        /// </summary>
        public Tile GetTile(IntVector2 position)
        {
            return GetTile(position.x, position.y);
        }

        /// <summary>
        /// NONE outside the lot.
        /// </summary>
        public Option<Tile> GetTileAsOption(int x, int y)
        {
            return Option<Tile>.AsOption(GetTile(x, y));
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
