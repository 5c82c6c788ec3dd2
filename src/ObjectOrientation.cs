namespace Game
{
    /// <summary>
    /// The way an object faces when it is placed. Each faces a quarter turn on from the one before
    /// it in ALL (down, left, up, right), has its place there as its index and names the item
    /// properties of its sprite and the sprite's offset.
    /// </summary>
    public class ObjectOrientation
    {
        public const int ORIENTATION_COUNT = 4;

        public static readonly ObjectOrientation DOWN = new ObjectOrientation(0, "Down");
        public static readonly ObjectOrientation LEFT = new ObjectOrientation(1, "Left");
        public static readonly ObjectOrientation UP = new ObjectOrientation(2, "Up");
        public static readonly ObjectOrientation RIGHT = new ObjectOrientation(3, "Right");

        public static readonly ObjectOrientation[] ALL = { DOWN, LEFT, UP, RIGHT };

        private ObjectOrientation(int index, string name)
        {
            Index = index;
            SpriteParameterName = "Sprite" + name;
            OffsetParameterName = "Offset" + name;
        }

        public int Index { get; }

        public string SpriteParameterName { get; }

        public string OffsetParameterName { get; }

        /// <summary>
        /// Facing left or right, an object lies across: its width and height swap.
        /// </summary>
        public bool SwapsSize => Index % 2 == 1;

        /// <summary>
        /// The orientation of that index (DOWN, LEFT, UP, RIGHT from 0).
        /// </summary>
        public static ObjectOrientation Convert(int index)
        {
            return ALL[index];
        }

        /// <summary>
        /// Fills the layout with the item's layout turned to face that way: each quarter turn maps
        /// the tile (x, y) of a w by h layout to (h - 1 - y, x).
        /// </summary>
        public static void ResolveRotatedLayout(ObjectOrientation orientation, TileItemStaticData data, TileItemLayout rotatedLayout)
        {
            TileItemLayout layout = data.Layout;
            var turned = new int[layout.Width, layout.Height];
            for (int x = 0; x < layout.Width; x++)
            {
                for (int y = 0; y < layout.Height; y++)
                {
                    turned[x, y] = layout.GetFlagValue(x, y);
                }
            }

            for (int turn = 0; turn < orientation.Index; turn++)
            {
                int width = turned.GetLength(0);
                int height = turned.GetLength(1);
                var next = new int[height, width];
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        next[height - 1 - y, x] = turned[x, y];
                    }
                }
                turned = next;
            }

            rotatedLayout.Resize(turned.GetLength(0), turned.GetLength(1));
            for (int x = 0; x < turned.GetLength(0); x++)
            {
                for (int y = 0; y < turned.GetLength(1); y++)
                {
                    rotatedLayout.SetFlagValue(x, y, turned[x, y]);
                }
            }
        }

    }
}
