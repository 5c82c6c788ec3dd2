using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    /// <summary>
    /// Signal that the tile at position got the label in the labelling pass of timestamp; handled
    /// by MarkRoomHandlerSystem.
    /// </summary>
    public readonly struct MarkRoomLabel : IComponentData
    {
        public readonly int2 position;
        public readonly int label;
        public readonly int timestamp;

        public MarkRoomLabel(int2 position, int label, int timestamp)
        {
            this.position = position;
            this.label = label;
            this.timestamp = timestamp;
        }
    }
}
