/*
 * GOAP action that starts the named body clip and succeeds at once, leaving the clip playing.
 * Within this class only a failure stops it, which also zeroes the body offset.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Character")]
	internal class PlayLoopedBodyAnimation : ComponentAction<BodyAnimation>
	{
		public NamedString clipName { get; set; }
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			CachedComponent.Play(clipName.Value);
			return GoapResult.SUCCESS;
		}

		public override void OnFail(GoapAgent agent)
		{
			base.OnFail(agent);
			CachedComponent.Stop();
		}
	}
}
