/*
 * GOAP condition, true once the agent's BasketballPlayer has been marked as ready.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Basketball")]
	public class IsReadyToPlayBasketball : ComponentConditionResolver<BasketballPlayer>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			return CachedComponent.IsReady;
		}
	}
}
