using System.Collections.Generic;
using CommonEcs;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes an entity for each of the world's sprite layers, named in the scene, and answers
    /// GET_SPRITE_LAYER_ENTITY with it (Entity.Null for a name that no layer has).
    /// </summary>
    public class SpriteLayersManager : MonoBehaviour
    {
        [SerializeField]
        private string[] layerNames;

        private readonly Dictionary<string, Entity> layers = new Dictionary<string, Entity>();

        private void Awake()
        {
            EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            foreach (string layerName in layerNames)
            {
                Entity entity = entityManager.CreateEntity();
                entityManager.AddComponentData(entity, new SpriteLayer(layerName));
                layers[layerName] = entity;
            }
            GameQueries.GET_SPRITE_LAYER_ENTITY.RegisterProvider(request => layers.TryGetValue(request.layerName, out Entity entity) ? entity : Entity.Null);
        }
    }
}
