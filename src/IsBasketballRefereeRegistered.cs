/*
 * GOAP condition, true once the agent's BasketballReferee has been marked as registered.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Basketball")]
	public class IsBasketballRefereeRegistered : ComponentConditionResolver<BasketballReferee>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			
			return CachedComponent.Registered;
		}
	}
}
