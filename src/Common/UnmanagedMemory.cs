using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// Memory outside the managed heap; the garbage collector neither moves nor frees it.
    /// </summary>
    public static unsafe class UnmanagedMemory
    {
        public static void* Alloc(int size)
        {
            return NativeMemory.Alloc((nuint)size);
        }
    }
}
