/*
 * View component for a swimming pool object that registers itself as an observer of its
 * ObjectSpriteView. When OnFinishInit fires, it fetches the "Objects" sprite layer entity and
 * prepares each divider together with the animation at the same index. Each divider gets a white,
 * centred "SwimmingPoolDiv1" sprite entity at its transform, and each animation gets a random
 * duration multiplier. AfterRecycle destroys the divider sprite entities, while BeforeRecycle does
 * nothing.
 */
using Common;
using Common.Signal;
using Game;
using UnityEngine;
using Unity.Mathematics;
using Unity.Entities;

namespace Game
{
    public class SwimmingPoolView : MonoBehaviour, IObjectSpriteViewObserver
    {
        [SerializeField] private ObjectSpriteView objectSpriteView;
        [SerializeField] private PackedSpriteWrapper[] dividers;
        [SerializeField] private ObjectSpriteAnimation[] animations;
        private Entity spriteLayerEntity;

        private void Awake()
        {
            Assertion.AssertNotNull(objectSpriteView);
            Assertion.Assert(dividers.Length != 0);
            Assertion.Assert(animations.Length != 0);
            // Dividers and animations are paired by index, so the two arrays must have the same
            // length.
            Assertion.Assert(dividers.Length == animations.Length);

            objectSpriteView.AddObserver(this);
        }
        
        private void Prepare(PackedSpriteWrapper divider, ObjectSpriteAnimation animation)
        {
            // Needs the layer entity fetched in OnFinishInit, so Prepare is only called from
            // there.
            divider.InitHandle(spriteLayerEntity);

            var gameObjectTransform = divider.transform;
            var gameObjectTransformPosition = gameObjectTransform.position;
            divider.Color = ColorUtils.WHITE;
            divider.Pivot = new float2(0.5f, 0.5f);
            divider.Prepare("SwimmingPoolDiv1");
            // Negating z makes the render order grow as z decreases.
            divider.RenderOrder = -gameObjectTransformPosition.z;
            
            divider.CreateSpriteEntity(gameObjectTransformPosition, gameObjectTransform.rotation, true);

            // Each animation draws its own multiplier between 0.9 and 1.5, so the dividers do not
            // share one timing.
            animation.DurationMultiplier = UnityEngine.Random.Range(0.9f, 1.5f);
            animation.Prepare();
        }
        
        public void OnFinishInit()
        {
            spriteLayerEntity = GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("Objects"));
            // The layer is fetched again on every OnFinishInit, so it is current after each
            // recycle.
            Assertion.Assert(spriteLayerEntity != Entity.Null);

            for (int i = 0; i < dividers.Length; i++)
            {
                Prepare(dividers[i], animations[i]);
            }
        }

        public void BeforeRecycle()
        {
        }
        
        /// <summary>
        /// Only the sprite entities are destroyed; OnFinishInit creates fresh ones the next time
        /// the view is initialised.
        /// </summary>
        public void AfterRecycle()
        {
            for (int i = 0; i < dividers.Length; i++)
            {
                dividers[i].DestroySpriteEntity();
            }
        }
    }
}
