using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace CommonEcs
{
    /// <summary>
    /// A sprite entity of a sprite layer: the layer's entity, the sprite (by id, or by its
    /// rectangle in an atlas), its size, pivot, colour, place and draw order.
    /// </summary>
    public struct LayeredSprite : IComponentData
    {
        public Entity layer;
        public string spriteId;
        public float width;
        public float height;
        public Vector2 uvMin;
        public Vector2 uvMax;
        public float2 pivot;
        public Color color;
        public Vector3 position;
        public Quaternion rotation;
        public float renderOrder;
    }
}
