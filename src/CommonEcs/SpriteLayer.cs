using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// A named layer of sprites drawn together (roads, floors, objects, characters); its entity is
    /// what the layer's signals name.
    /// </summary>
    public struct SpriteLayer : IComponentData
    {
        public readonly string name;

        public SpriteLayer(string name)
        {
            this.name = name;
        }
    }
}
