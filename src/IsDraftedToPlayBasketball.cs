/*
 * GOAP condition, true once the agent's BasketballPlayer has been marked as drafted.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Basketball")]
	public class IsDraftedToPlayBasketball : ComponentConditionResolver<BasketballPlayer>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			
			return CachedComponent.Drafted;
		}
	}
}
