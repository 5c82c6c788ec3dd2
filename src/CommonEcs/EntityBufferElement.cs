using Unity.Entities;

namespace CommonEcs
{
    /// <summary>A buffer element that refers to an entity.</summary>
    public readonly struct EntityBufferElement : IBufferElementData
    {
        public readonly Entity entity;

        public EntityBufferElement(Entity entity)
        {
            this.entity = entity;
        }
    }
}
