using Common;
using Common.Math;
using Common.Query;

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
            return Option<Tile>.AsOption(Grid.GetTile(position.x, position.y));
        }
    }
}
