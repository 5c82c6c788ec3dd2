using CommonEcs;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A sprite of the packed sprite sheets that an object view draws on a sprite layer: it keeps
    /// the sprite's settings and makes (and destroys) the sprite entity that the layer draws.
    /// </summary>
    public class PackedSpriteWrapper : MonoBehaviour
    {
        private Entity layerEntity = Entity.Null;
        private Entity spriteEntity = Entity.Null;
        private string spriteId;

        public Color Color { get; set; } = ColorUtils.WHITE;

        public float2 Pivot { get; set; } = new float2(0.5f, 0.5f);

        /// <summary>
        /// Sprites of a smaller order are drawn first.
        /// </summary>
        public float RenderOrder { get; set; }

        /// <summary>
        /// The sprite entity, Entity.Null while there is none.
        /// </summary>
        public Entity SpriteEntity => spriteEntity;

        private static EntityManager EntityManager => World.DefaultGameObjectInjectionWorld.EntityManager;

        /// <summary>
        /// The layer that the sprite entity joins.
        /// </summary>
        public void InitHandle(Entity spriteLayerEntity)
        {
            layerEntity = spriteLayerEntity;
        }

        /// <summary>
        /// The sprite (of the packed sheets) that the entity shows.
        /// </summary>
        public void Prepare(string packedSpriteId)
        {
            Assertion.AssertNotEmpty(packedSpriteId, "packedSpriteId");
            spriteId = packedSpriteId;
        }

        /// <summary>
        /// Makes the sprite entity where the wrapper's object stands.
        /// </summary>
        public void CreateSpriteEntity()
        {
            CreateSpriteEntity(transform.position, transform.rotation, false);
        }

        /// <summary>
        /// Makes the sprite entity at the place; a wrapper keeps one entity, so an older one is
        /// destroyed first.
        /// </summary>
        public void CreateSpriteEntity(Vector3 position, Quaternion rotation, bool useRenderOrder)
        {
            Assertion.AssertNotEmpty(spriteId, "spriteId");
            DestroySpriteEntity();
            spriteEntity = EntityManager.CreateEntity();
            EntityManager.AddComponentData(spriteEntity, new LayeredSprite
            {
                layer = layerEntity,
                spriteId = spriteId,
                pivot = Pivot,
                color = Color,
                position = position,
                rotation = rotation,
                renderOrder = useRenderOrder ? RenderOrder : 0f
            });
        }

        public void DestroySpriteEntity()
        {
            if (spriteEntity != Entity.Null && EntityManager.Exists(spriteEntity))
            {
                EntityManager.DestroyEntity(spriteEntity);
            }
            spriteEntity = Entity.Null;
        }
    }
}
