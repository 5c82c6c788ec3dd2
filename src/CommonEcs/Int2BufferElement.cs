using Unity.Entities;
using Unity.Mathematics;

namespace CommonEcs
{
    /// <summary>A buffer element that holds a position.</summary>
    public readonly struct Int2BufferElement : IBufferElementData
    {
        public readonly int2 value;

        public Int2BufferElement(int2 value)
        {
            this.value = value;
        }
    }
}
