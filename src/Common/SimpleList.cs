using System;

namespace Common
{
    /// <summary>
    /// A growable array with direct access to its items.
    /// </summary>
    public class SimpleList<T>
    {
        private T[] buffer;
        private int count;

        public SimpleList(int capacity = 8)
        {
            buffer = new T[capacity > 0 ? capacity : 1];
        }

        public int Count => count;

        /// <summary>
        /// The items' storage: the first Count places hold them.
        /// </summary>
        public T[] Buffer => buffer;

        public bool IsEmpty()
        {
            return count == 0;
        }

        public T this[int index]
        {
            get
            {
                Assertion.Assert(index >= 0 && index < count, "Index out of range");
                return buffer[index];
            }
            set
            {
                Assertion.Assert(index >= 0 && index < count, "Index out of range");
                buffer[index] = value;
            }
        }

        /// <summary>The items, first to last.</summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < count; i++)
            {
                yield return buffer[i];
            }
        }

        public void Add(T item)
        {
            if (count == buffer.Length)
            {
                Array.Resize(ref buffer, buffer.Length * 2);
            }
            buffer[count++] = item;
        }

        public void RemoveAt(int index)
        {
            Assertion.Assert(index >= 0 && index < count, "Index out of range");
            Array.Copy(buffer, index + 1, buffer, index, count - index - 1);
            buffer[--count] = default;
        }

        public bool Contains(T item)
        {
            return Array.IndexOf(buffer, item, 0, count) >= 0;
        }

        /// <summary>
        /// Removes the first item equal to the one given; false when none is.
        /// </summary>
        public bool Remove(T item)
        {
            int index = Array.IndexOf(buffer, item, 0, count);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Exchanges the items at the two indices.
        /// </summary>
        public void Swap(int index1, int index2)
        {
            T item = this[index1];
            this[index1] = this[index2];
            this[index2] = item;
        }

        public void Clear()
        {
            Array.Clear(buffer, 0, count);
            count = 0;
        }

        public void Sort(Comparison<T> comparison)
        {
            Array.Sort(buffer, 0, count, System.Collections.Generic.Comparer<T>.Create(comparison));
        }

        public ReadOnlySimpleList<T> AsReadOnly => new ReadOnlySimpleList<T>(this);
    }

    /// <summary>
    /// A read-only view of a SimpleList, for handing its items out.
    /// </summary>
    public readonly struct ReadOnlySimpleList<T>
    {
        private readonly SimpleList<T> list;

        public ReadOnlySimpleList(SimpleList<T> list)
        {
            this.list = list;
        }

        public int Count => list.Count;

        public bool IsEmpty => list.Count == 0;

        public T this[int index] => list[index];
    }
}
