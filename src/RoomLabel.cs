using Unity.Entities;

namespace Game
{
    /// <summary>
    /// The room label of a grid cell entity and the timestamp of the labelling pass that set it.
    /// </summary>
    public readonly struct RoomLabel : IComponentData
    {
        public readonly int label;
        public readonly int timestamp;

        public RoomLabel(int label, int timestamp)
        {
            this.label = label;
            this.timestamp = timestamp;
        }
    }
}
