/*
 * GOAP action whose start asks the cached OvalTrackTraversal component to begin, failing when
 * Begin returns false and succeeding otherwise.
 */
using GoapBrain;

namespace Game
{
    [Common.Group("Game.OvalTrack")]
    public class BeginOvalTrackTraversal : ComponentAction<OvalTrackTraversal>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.Begin())
            {
                return GoapResult.Failed;
            }
            return GoapResult.SUCCESS;
        }
    }
}
