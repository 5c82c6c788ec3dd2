/*
 * ECS component holding only a private byte, so it carries no readable data.
 */
using Unity.Entities;

namespace Game
{
    public struct ApplyTileLightTexture : IComponentData
    {
        private byte dummy;
    }
}
