namespace Game
{
    /// <summary>
    /// The dirt lying on a tile's dirt layer: how dirty the tile is.
    /// </summary>
    public class DirtData : ObjectDataClassAdapter
    {
        public const string ITEM_ID = "Dirt";
        public const string LAYER = "Dirt";

        public int DirtValue { get; set; }
    }
}
