using Common.Query;

namespace Game
{
    public static class TileUtils
    {
        public static TileGrid ResolveTileGrid()
        {
            return QuerySystem.Query<TileGrid>("GetTileGrid");
        }
    }
}
