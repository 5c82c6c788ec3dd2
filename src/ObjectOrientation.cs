namespace Game
{
    /// <summary>
    /// The way an object or a character faces. Its index is its place in ALL.
    /// </summary>
    public class ObjectOrientation
    {
        public static readonly ObjectOrientation DOWN = new ObjectOrientation(0);
        public static readonly ObjectOrientation RIGHT = new ObjectOrientation(1);
        public static readonly ObjectOrientation UP = new ObjectOrientation(2);
        public static readonly ObjectOrientation LEFT = new ObjectOrientation(3);

        public static readonly ObjectOrientation[] ALL = { DOWN, RIGHT, UP, LEFT };

        private ObjectOrientation(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
