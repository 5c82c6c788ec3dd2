/*
 * GOAP action that puts a character into a swimming pool. On start it shifts the character by a
 * fixed x offset and a random y offset, faces it left, hides body and shadow, plays the "Swimming"
 * hands animation and tilts the head, then stays in progress. When the owning action finishes, it
 * restores head rotation, body and shadow and stops the animation, but it does not move the
 * character back.
 */
using System;
using Game;
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.SwimmingPool")]
    public class GetIntoPool : ComponentAction<Character>
    {
        /// <summary>
        /// Public so GetOutFromPool can reverse the move. Both y bounds are negative, so y always
        /// drops by between about 0.028 and 0.103.
        /// </summary>
        public const float X_OFFSET = -0.041749f;
        public const float MIN_Y_OFFSET = -0.1033627f;
        public const float MAX_Y_OFFSET = -0.0277627f;

        public override GoapBrain.GoapResult Start(GoapAgent agent)
        {
            base.Start (agent);

            var character = base.CachedComponent;

            var position = character.WorldPosition;
            position.x += X_OFFSET;
            position.y += UnityEngine.Random.Range(MIN_Y_OFFSET, MAX_Y_OFFSET);
            character.WorldPosition = position;

            character.Orientation = ObjectOrientation.LEFT;
            
            character.HideBody();
            character.HideShadow();
            
            character.PlayHandsAnimation("Swimming", false);

            character.HeadEulerRotation = HEAD_ROTATION;

            // Stays in progress indefinitely; the cleanup lives in OnActionOwnerFinished.
            return GoapResult.INPROGRESS;
        }

        /// <summary>
        /// Euler rotation of -15 degrees on z for the head while swimming; it is reset to zero on
        /// finish.
        /// </summary>
        private static readonly Vector3 HEAD_ROTATION = new Vector3(0f, 0f, -15);

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished (agent);

            var character = base.CachedComponent;
            character.HeadEulerRotation = VectorUtils.ZERO;
            
            character.ShowBody();
            character.ShowShadow();
            
            character.StopHandsAnimation();
        }
    }
}
