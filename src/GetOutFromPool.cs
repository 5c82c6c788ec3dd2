/*
 * GOAP action that undoes GetIntoPool: it shows body and shadow, stops the hands animation, and
 * moves the character back by the entry offsets before staying in progress.
 */
using System;
using Game;
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.SwimmingPool")]
    public class GetOutFromPool : ComponentAction<Character>
    {
        public override GoapBrain.GoapResult Start(GoapAgent agent)
        {
            base.Start (agent);

            var character = base.CachedComponent;
            
            character.ShowBody();
            character.ShowShadow();
            
            character.StopHandsAnimation();
            
            var position = character.WorldPosition;
            position.x -= GetIntoPool.X_OFFSET;
            // Negating both bounds mirrors the sinking range into a rise of 0.0278–0.1034. Because
            // this roll is independent of the one on entry, height can drift by up to about 0.076
            // per round trip.
            position.y += UnityEngine.Random.Range(-GetIntoPool.MIN_Y_OFFSET, -GetIntoPool.MAX_Y_OFFSET);
            character.WorldPosition = position;
            
            return GoapResult.INPROGRESS;
        }

    }
}
