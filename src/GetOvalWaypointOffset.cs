/*
 * GOAP action that copies the traversal's random waypoint offset, chosen in Begin, into the
 * selected vector and succeeds at once.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.OvalTrack")]
    public class GetOvalWaypointOffset : ComponentAction<OvalTrackTraversal>
    {
        [EditorHint("Selection")]
        public NamedVector3 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            result.Value = CachedComponent.WaypointOffset;
            return GoapResult.SUCCESS;
        }
    }
}
