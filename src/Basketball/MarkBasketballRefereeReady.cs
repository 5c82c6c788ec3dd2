/*
 * Marks the agent's referee component as ready when the action starts, and always reports success.
 */
using Common;
using GoapBrain;


namespace Game.Basketball
{
    [Group("Game.Basketball")]
    public class MarkBasketballRefereeReady : ComponentAction<BasketballReferee>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.MarkAsReady();
            return GoapResult.SUCCESS;
        }
    }
}
