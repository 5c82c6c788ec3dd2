using Common.Math;

namespace Game
{
    /// <summary>
    /// The tiles that an item covers, width by height from its lower left tile, each with its
    /// flags: OCCUPY_FLAG for a tile the item takes up, 2 for a tile where a character stands to
    /// use it.
    /// </summary>
    public class TileItemLayout
    {
        public const int OCCUPY_FLAG = 1;

        private int[,] flags = new int[0, 0];

        public int Width => flags.GetLength(0);

        public int Height => flags.GetLength(1);

        /// <summary>
        /// Makes the layout that size, with no flags.
        /// </summary>
        public void Resize(int width, int height)
        {
            flags = new int[width, height];
        }

        public int GetFlagValue(int x, int y)
        {
            return flags[x, y];
        }

        public int GetValue(IntVector2 position)
        {
            return GetFlagValue(position.x, position.y);
        }

        public void SetFlagValue(int x, int y, int value)
        {
            flags[x, y] = value;
        }

        public static bool ContainsOccupyItem(int flag)
        {
            return (flag & OCCUPY_FLAG) != 0;
        }
    }
}
