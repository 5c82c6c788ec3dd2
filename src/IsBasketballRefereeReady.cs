/*
 * GOAP condition, true once the agent's BasketballReferee has been marked as ready.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Basketball")]
	public class IsBasketballRefereeReady : ComponentConditionResolver<BasketballReferee>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			
			return CachedComponent.IsReady;
		}
	}
}
