namespace Common.Math
{
    /// <summary>
    /// A pair of integer coordinates, equal when both coordinates are. A reference type: its
    /// holders keep one instance and move it by setting x and y.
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
