/*
 * Tracks a position among a fixed number of items, starting at 0, that callers step forward or
 * back or set directly.
 */
namespace Common
{
    /// <summary>
    /// An index that moves through a count of items, wrapping around at either end.
    /// </summary>
    public class IndexCursor
    {
        private readonly int count;
        private int currentIndex;

        public IndexCursor(int count)
        {
            // A zero count would make the modulo in both moves divide by zero.
            Assertion.Assert(count > 0, "A cursor needs items");
            this.count = count;
        }

        public int CurrentIndex
        {
            get => currentIndex;
            set
            {
                Assertion.Assert(value >= 0 && value < count, "Index out of range: " + value);
                currentIndex = value;
            }
        }

        public void MoveNext()
        {
            currentIndex = (currentIndex + 1) % count;
        }

        public void MovePrevious()
        {
            // Adding count first keeps the left side non-negative, since C#'s % keeps the sign of
            // its left side: with 4 items, index 0 becomes (0 + 4 - 1) % 4 = 3.
            currentIndex = (currentIndex + count - 1) % count;
        }
    }
}
