// Stand-in for the Unity Collections package: NativeHashMap over a managed dictionary, shared by
// its copies.
using System;
using System.Collections.Generic;

namespace Unity.Collections
{
    /// <summary>Copies share one map: what one copy writes, the others read.</summary>
    public struct NativeHashMap<TKey, TValue> : IDisposable where TKey : struct, IEquatable<TKey> where TValue : struct
    {
        private sealed class Allocation
        {
            public Dictionary<TKey, TValue> items;
        }

        private readonly Allocation allocation;

        public NativeHashMap(int capacity, Allocator allocator)
        {
            if (allocator <= Allocator.None)
            {
                throw new ArgumentException("A NativeHashMap needs a valid allocator", nameof(allocator));
            }
            // The allocator is checked but not kept, so a map made with Allocator.Temp stays valid
            // until it is disposed, unlike in Unity, where Temp memory lasts one frame.
            allocation = new Allocation { items = new Dictionary<TKey, TValue>(capacity) };
        }

        public bool IsCreated => allocation?.items != null;

        /// <summary>Reading a missing key throws; writing one adds it.</summary>
        public TValue this[TKey key]
        {
            get
            {
                if (!Items.TryGetValue(key, out TValue value))
                {
                    throw new ArgumentException($"Key: {key} is not present in the NativeHashMap.");
                }
                return value;
            }
            set => Items[key] = value;
        }

        public int Count() => Items.Count;

        public bool ContainsKey(TKey key) => Items.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue item) => Items.TryGetValue(key, out item);

        public bool Remove(TKey key) => Items.Remove(key);

        public void Clear() => Items.Clear();

        public void Dispose()
        {
            Items.Clear();
            allocation.items = null;
        }

        private Dictionary<TKey, TValue> Items
        {
            get
            {
                if (!IsCreated)
                {
                    throw new ObjectDisposedException("NativeHashMap", "The NativeHashMap has been deallocated or was never created");
                }
                return allocation.items;
            }
        }
    }
}
