namespace Game
{
    /// <summary>
    /// The names of the signal and query parameters that several parts share.
    /// </summary>
    public static class ParameterId
    {
        public const string ZONE_TYPE = "ZoneType";
        public const string MIN_TILE_POSITION = "MinTilePosition";
        public const string MAX_TILE_POSITION = "MaxTilePosition";
        public const string TILE = "Tile";
        public const string TILE_ITEM_STATIC_DATA = "TileItemStaticData";
        public const string ORIENTATION = "Orientation";
        public const string ROUTE_TYPE = "RouteType";
        public const string REQUESTOR = "Requestor";
        public const string GENDER = "Gender";
    }
}
