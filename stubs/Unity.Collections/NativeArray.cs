// Stand-in for the Unity Collections package: NativeArray over a managed array, shared by its copies.
using System;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }

    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }

    /// <summary>
    /// Copies share one allocation: disposing any copy disposes them all. An array with
    /// Allocator.None is a view of memory owned elsewhere (a chunk) and cannot be disposed.
    /// </summary>
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private sealed class Allocation
        {
            public T[] items;
            public Allocator allocator;
        }

        private readonly Allocation allocation;
        private readonly int length;

        /// <summary>
        /// The allocator is kept only for the Dispose check, so an Allocator.Temp array stays valid
        /// until it is disposed, unlike in Unity, where Temp memory lasts one frame.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (allocator <= Allocator.None)
            {
                throw new ArgumentException("A NativeArray needs a valid allocator", nameof(allocator));
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            // The options argument is ignored: a new managed array is always zero-filled, whereas
            // Unity leaves the contents undefined with UninitializedMemory.
            allocation = new Allocation { items = new T[length], allocator = allocator };
            this.length = length;
        }

        internal NativeArray(T[] items, int length)
        {
            allocation = new Allocation { items = items, allocator = Allocator.None };
            this.length = length;
        }

        public bool IsCreated => allocation?.items != null;

        public int Length => length;

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return allocation.items[index];
            }
            set
            {
                CheckIndex(index);
                allocation.items[index] = value;
            }
        }

        public static void Copy(NativeArray<T> src, T[] dst, int length)
        {
            src.CheckCreated();
            if (length < 0 || length > src.Length || length > dst.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            Array.Copy(src.allocation.items, dst, length);
        }

        public void Dispose()
        {
            if (allocation == null || allocation.allocator <= Allocator.None)
            {
                throw new InvalidOperationException("The NativeArray can not be disposed because it was not allocated with a valid allocator");
            }
            if (allocation.items == null)
            {
                throw new ObjectDisposedException("NativeArray", "The NativeArray has been deallocated");
            }
            allocation.items = null;
        }

        private void CheckIndex(int index)
        {
            CheckCreated();
            if ((uint)index >= (uint)length)
            {
                throw new IndexOutOfRangeException($"Index {index} is out of range of '{length}' Length");
            }
        }

        private void CheckCreated()
        {
            if (!IsCreated)
            {
                throw new ObjectDisposedException("NativeArray", "The NativeArray has been deallocated or was never created");
            }
        }
    }

    public static class NativeArrayExtensions
    {
        public static bool Contains<T, U>(this NativeArray<T> array, U value) where T : struct, IEquatable<U>
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Equals(value))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>Marks a job's container as only read by the job; not checked here.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    /// <summary>The job disposes the marked container once it has run (see Unity.Jobs).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DeallocateOnJobCompletionAttribute : Attribute
    {
    }
}
