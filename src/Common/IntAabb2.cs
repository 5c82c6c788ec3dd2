using Common.Math;
using Unity.Mathematics;

namespace Common
{
    /// <summary>
    /// An axis-aligned box of tiles whose corners are both inclusive. A box made without corners
    /// is empty until it is grown to contain a position.
    /// </summary>
    public class IntAabb2
    {
        private int2 min;
        private int2 max;
        private bool empty = true;

        public IntAabb2()
        {
        }

        public IntAabb2(int2 min, int2 max)
        {
            this.min = min;
            this.max = max;
            empty = false;
        }

        /// <summary>
        /// The number of tiles across and up; 0 by 0 when empty.
        /// </summary>
        public int2 BoundsSize => empty ? new int2(0, 0) : new int2(max.x - min.x + 1, max.y - min.y + 1);

        public void AddToContain(IntVector2 position)
        {
            if (empty)
            {
                min = new int2(position.x, position.y);
                max = min;
                empty = false;
                return;
            }
            min = new int2(System.Math.Min(min.x, position.x), System.Math.Min(min.y, position.y));
            max = new int2(System.Math.Max(max.x, position.x), System.Math.Max(max.y, position.y));
        }

        public int2 Min => min;

        public int2 Max => max;

        /// <summary>
        /// Makes the box empty again, to be grown anew.
        /// </summary>
        public void Empty()
        {
            empty = true;
        }

        public bool Contains(IntVector2 position)
        {
            return !empty && position.x >= min.x && position.x <= max.x && position.y >= min.y && position.y <= max.y;
        }
    }
}
