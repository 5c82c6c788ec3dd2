namespace Common.Math
{
    /// <summary>
    /// A pair of integer coordinates, equal when both coordinates are. It is mutable, so that a
    /// caller can keep one instance and set it again for each tile it visits.
    /// </summary>
    public class IntVector2
    {
        public static readonly IntVector2 ZERO = new IntVector2(0, 0);

        public int x;
        public int y;

        public IntVector2()
        {
        }

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public void Set(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public void Set(IntVector2 other)
        {
            Set(other.x, other.y);
        }

        /// <summary>
        /// The square of the distance to the other tile: 25 from (0, 0) to (3, 4).
        /// </summary>
        public int SquareDistanceTo(IntVector2 other)
        {
            int dx = other.x - x;
            int dy = other.y - y;
            return dx * dx + dy * dy;
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 other && x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(x, y);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
