using Common.Math;

namespace Game
{
    /// <summary>
    /// One cell of the lot: where it is and the zone that covers it, if any.
    /// </summary>
    public class Tile
    {
        public Tile(int x, int y)
        {
            Position = new IntVector2(x, y);
        }

        public IntVector2 Position { get; }

        public Zone Zone { get; set; }
    }
}
