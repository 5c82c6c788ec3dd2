/*
 * GOAP condition, true once the agent's BasketballPlayer has been told to start playing.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Basketball")]
	public class IsPlayingStarted : ComponentConditionResolver<BasketballPlayer>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);
			return CachedComponent.StartPlaying;
		}
	}
}
