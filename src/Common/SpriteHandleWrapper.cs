using CommonEcs;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A sprite entity made from a rectangle of an atlas (its UVs) at its object's place: Init
    /// makes it with its size, UVs and pivot on the layer given, Release destroys it.
    /// </summary>
    public class SpriteHandleWrapper : MonoBehaviour
    {
        private Entity entity = Entity.Null;

        /// <summary>
        /// The sprite entity, Entity.Null while there is none.
        /// </summary>
        public Entity SpriteEntity => entity;

        private static EntityManager EntityManager => World.DefaultGameObjectInjectionWorld.EntityManager;

        /// <summary>
        /// uv2BottomLeft and uv2UpperRight are the rectangle of a second texture, which nothing
        /// draws here.
        /// </summary>
        public void Init(float width, float height, Vector2 uvBottomLeft, Vector2 uvUpperRight, float2 uv2BottomLeft, float2 uv2UpperRight,
            float2 pivot, float renderOrder, Maybe<Entity> layer)
        {
            Release();
            entity = EntityManager.CreateEntity();
            EntityManager.AddComponentData(entity, new LayeredSprite
            {
                layer = layer.HasValue ? layer.Value : Entity.Null,
                width = width,
                height = height,
                uvMin = uvBottomLeft,
                uvMax = uvUpperRight,
                pivot = pivot,
                color = ColorUtils.WHITE,
                position = transform.position,
                rotation = transform.rotation,
                renderOrder = renderOrder
            });
        }

        public void Release()
        {
            if (entity != Entity.Null && EntityManager.Exists(entity))
            {
                EntityManager.DestroyEntity(entity);
            }
            entity = Entity.Null;
        }
    }
}
