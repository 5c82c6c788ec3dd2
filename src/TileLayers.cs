namespace Game
{
    /// <summary>
    /// The rules of the tile layers for building. A tile takes an item on a layer when nothing,
    /// built or waiting to be built, stands on that layer there, and walls and objects keep each
    /// other off a tile. Zones are laid over anything: whether a zone may cover a tile depends on
    /// the zone already there, which the zone tools check.
    /// </summary>
    public static class TileLayers
    {
        public const string STRUCTURES = "Structures";
        public const string OBJECTS = "Objects";
        public const string ZONES = "Zones";

        /// <summary>
        /// The layers whose items a click on a tile finds, the topmost first.
        /// </summary>
        public static readonly string[] ORDERED_LAYERS = { "Dirt", "Items", OBJECTS, "MountedObjects", STRUCTURES, "Vegetation", "Floor" };

        public static bool CanBuild(string layer, Tile tile)
        {
            if (tile == null)
            {
                return false;
            }

            if (layer == ZONES)
            {
                return true;
            }

            if (IsTaken(layer, tile))
            {
                return false;
            }

            if (layer == STRUCTURES)
            {
                return !IsTaken(OBJECTS, tile);
            }

            if (layer == OBJECTS)
            {
                return !IsTaken(STRUCTURES, tile);
            }

            return true;
        }

        private static bool IsTaken(string layer, Tile tile)
        {
            return tile.Contains(layer) || tile.GetTaskItem(layer) != null;
        }
    }
}
