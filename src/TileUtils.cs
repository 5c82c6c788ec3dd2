using Common;
using Common.Math;
using Common.Query;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    public static class TileUtils
    {
        public static TileGrid ResolveTileGrid()
        {
            return QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        /// <summary>
        /// The lot's grid, as ResolveTileGrid answers it.
        /// </summary>
        public static TileGrid Grid => ResolveTileGrid();

        public static TileItemStaticData ResolveStaticData(string itemId)
        {
            return TileItemStaticData.Resolve(itemId);
        }

        /// <summary>
        /// NONE outside the lot.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(IntVector2 position)
        {
            return Grid.GetTileAsOption(position.x, position.y);
        }

        /// <summary>
        /// Null outside the lot.
        /// </summary>
        public static Tile ResolveTile(this IntVector2 position)
        {
            return Grid.GetTile(position.x, position.y);
        }

        /// <summary>
        /// The tile that covers the world position; null outside the lot.
        /// </summary>
        public static Tile ResolveTile(this Vector3 worldPosition)
        {
            return Grid.ResolveTileAtWorld(worldPosition);
        }

        /// <summary>
        /// The tile that covers the world position; NONE outside the lot.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(this Vector3 worldPosition)
        {
            return Grid.ResolveTileAtWorldAsOption(worldPosition);
        }

        /// <summary>
        /// NONE outside the lot.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(int2 position)
        {
            return Grid.GetTileAsOption(position.x, position.y);
        }
    }
}
