namespace Common
{
    /// <summary>
    /// Keeps the most recent items up to a capacity, oldest first: adding to a full list drops the
    /// oldest item.
    /// </summary>
    public class CappedRecentList<T>
    {
        private readonly T[] buffer;
        private int start;
        private int count;

        public CappedRecentList(int capacity)
        {
            Assertion.Assert(capacity > 0, "The capacity must be positive");
            buffer = new T[capacity];
        }

        public int Count => count;

        /// <summary>
        /// Index 0 is the oldest item kept.
        /// </summary>
        public T this[int index]
        {
            get
            {
                Assertion.Assert(index >= 0 && index < count, "Index out of range");
                return buffer[(start + index) % buffer.Length];
            }
        }

        public void Add(T item)
        {
            if (count < buffer.Length)
            {
                buffer[(start + count) % buffer.Length] = item;
                count++;
                return;
            }

            buffer[start] = item;
            start = (start + 1) % buffer.Length;
        }

        public void Clear()
        {
            System.Array.Clear(buffer, 0, buffer.Length);
            start = 0;
            count = 0;
        }
    }
}
