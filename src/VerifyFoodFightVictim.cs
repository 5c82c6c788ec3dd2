/*
 * Action that fails at Start when the food-fight component has no victim and succeeds at once
 * otherwise, letting a plan stop when no victim was found.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.FoodFight")]
    public class VerifyFoodFightVictim : ComponentAction<FoodFightActorComponent>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (!CachedComponent.HasVictim)
            {
                return GoapResult.Failed;
            }

            return GoapResult.SUCCESS;
        }
    }
}
