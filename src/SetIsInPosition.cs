/*
 * Action that marks the actor as in position and succeeds at once; ThrowFood aims at the victim
 * only when both sides are marked.
 */
using GoapBrain;

namespace Game
{
    [Common.Group("Game.FoodFight")]
    public class SetIsInPosition : ComponentAction<FoodFightActorComponent>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.IsInPosition = true;
            return GoapResult.SUCCESS;
        }
    }
}
