using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// A signal: shows or hides the meshes (vessels) that draw a sprite layer.
    /// </summary>
    public struct SetSpriteLayerVesselsEnabled : IComponentData
    {
        public readonly Entity layerEntity;
        public readonly bool enabled;

        public SetSpriteLayerVesselsEnabled(Entity layerEntity, bool enabled)
        {
            this.layerEntity = layerEntity;
            this.enabled = enabled;
        }
    }
}
