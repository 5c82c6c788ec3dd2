// Stand-in for the Unity Entities package: an entity's resizable buffer of elements.
using System;

namespace Unity.Entities
{
    internal sealed class BufferData<T> where T : struct
    {
        public T[] items = new T[8];
        public int length;
    }

    public struct DynamicBuffer<T> where T : struct
    {
        private readonly BufferData<T> data;

        internal DynamicBuffer(BufferData<T> data)
        {
            this.data = data;
        }

        public int Length => data.length;

        /// <summary>
        /// The indexer only gets here, while Unity's DynamicBuffer indexer can also set an element.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)data.length)
                {
                    throw new IndexOutOfRangeException($"Index {index} is out of range in DynamicBuffer of '{data.length}' Length");
                }
                return data.items[index];
            }
        }

        public void Clear()
        {
            data.length = 0;
        }

        /// <summary>Appends the element and returns its index.</summary>
        public int Add(T element)
        {
            if (data.length == data.items.Length)
            {
                Array.Resize(ref data.items, data.length * 2);
            }
            data.items[data.length] = element;
            return data.length++;
        }
    }
}
