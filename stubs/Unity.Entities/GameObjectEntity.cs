// Stand-in for the Unity Entities package's hybrid part: an entity for a GameObject, whose
// components (its Transform among them) are component objects of the entity.
using UnityEngine;
using UnityEngine.Jobs;

namespace Unity.Entities
{
    /// <summary>
    /// Gives its GameObject an entity in the default world while it is enabled: the entity is
    /// created with the object's components in OnEnable and destroyed in OnDisable.
    /// </summary>
    public class GameObjectEntity : MonoBehaviour
    {
        private EntityManager entityManager;

        public Entity Entity { get; private set; }

        private void OnEnable()
        {
            entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            Entity = entityManager.CreateEntity();
            foreach (Component component in gameObject.components)
            {
                if (component != this)
                {
                    // Every object here carries a RectTransform; it is the entity's Transform.
                    entityManager.AddComponentObject(Entity, component is Transform ? typeof(Transform) : component.GetType(), component);
                }
            }
        }

        private void OnDisable()
        {
            if (entityManager.Exists(Entity))
            {
                entityManager.DestroyEntity(Entity);
            }
            Entity = Entity.Null;
        }
    }

    public static class EntityQueryExtensionsForTransformAccessArray
    {
        /// <summary>The Transforms of the query's entities, in the query's order.</summary>
        public static TransformAccessArray GetTransformAccessArray(this EntityQuery query)
        {
            return new TransformAccessArray(query.Collect(archetype => archetype.Column<Transform>()));
        }
    }
}
