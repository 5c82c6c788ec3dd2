namespace Common
{
    /// <summary>
    /// A fixed number of equally sized elements in one block of unmanaged memory. An element is
    /// reached through its address.
    /// </summary>
    public unsafe class UnmanagedArray
    {
        private readonly byte* buffer;
        private readonly int elementSize;

        public UnmanagedArray(int length, int elementSize)
        {
            Length = length;
            this.elementSize = elementSize;
            buffer = (byte*)UnmanagedMemory.Alloc(length * elementSize);
        }

        public int Length { get; }

        public void* this[int index]
        {
            get
            {
                Assertion.Assert(index >= 0 && index < Length, "Index out of range");
                return buffer + index * elementSize;
            }
        }
    }
}
