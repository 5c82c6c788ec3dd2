namespace Common.Math
{
    /// <summary>
    /// A pair of integer coordinates.
    /// </summary>
    public struct IntVector2
    {
        public static readonly IntVector2 ZERO = new IntVector2(0, 0);

        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
