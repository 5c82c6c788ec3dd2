using Common.Query;

namespace Game
{
    public static class TileUtils
    {
        public static TileGrid ResolveTileGrid()
        {
            return QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        public static TileItemStaticData ResolveStaticData(string itemId)
        {
            return TileItemStaticData.Resolve(itemId);
        }
    }
}
