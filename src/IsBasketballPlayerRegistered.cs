/*
 * GOAP condition, true once the agent's BasketballPlayer has been marked as registered.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Basketball")]
	public class IsBasketballPlayerRegistered : ComponentConditionResolver<BasketballPlayer>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			
			return CachedComponent.Registered;
		}
	}
}
