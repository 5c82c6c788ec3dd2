using System.Collections.Generic;
using Common;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The view of an object that is drawn on the "Objects" sprite layer: Init makes the object's
    /// sprite (the sprite of the way it faces) and then tells its observers; Recycle tells them
    /// before and after it takes the sprite away.
    /// </summary>
    public class ObjectSpriteView : MonoBehaviour
    {
        public const string LAYER = "Objects";

        private readonly List<IObjectSpriteViewObserver> observers = new List<IObjectSpriteViewObserver>();

        private PackedSpriteWrapper sprite;

        public void AddObserver(IObjectSpriteViewObserver observer)
        {
            observers.Add(observer);
        }

        public void Init(ObjectData objectData, ObjectOrientation orientation)
        {
            if (sprite == null)
            {
                sprite = GetComponent<PackedSpriteWrapper>() ?? gameObject.AddComponent<PackedSpriteWrapper>();
            }
            Entity layer = GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity(LAYER));
            sprite.InitHandle(layer);
            sprite.Prepare(objectData.TileData.GetProperty(orientation.SpriteParameterName) ?? objectData.TileData.Id);
            sprite.CreateSpriteEntity(transform.position, transform.rotation, true);
            foreach (IObjectSpriteViewObserver observer in observers)
            {
                observer.OnFinishInit();
            }
        }

        public void Recycle()
        {
            foreach (IObjectSpriteViewObserver observer in observers)
            {
                observer.BeforeRecycle();
            }
            if (sprite != null)
            {
                sprite.DestroySpriteEntity();
            }
            foreach (IObjectSpriteViewObserver observer in observers)
            {
                observer.AfterRecycle();
            }
        }
    }
}
