/*
 * GOAP action that stops the body animation, resetting the body's local position, and succeeds
 * immediately.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Character")]
	internal class StopBodyAnimation : ComponentAction<BodyAnimation>
	{
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			CachedComponent.Stop();
			return GoapResult.SUCCESS;
		}
	}
}
