using Unity.Entities;

namespace CommonEcs
{
    /// <summary>A buffer element that holds one value.</summary>
    public readonly struct BufferElement<T> : IBufferElementData where T : struct
    {
        public readonly T value;

        public BufferElement(T value)
        {
            this.value = value;
        }
    }
}
