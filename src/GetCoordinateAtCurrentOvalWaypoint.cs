/*
 * GOAP action that stores the tile coordinate under the agent's current oval-track waypoint in the
 * selected variable and succeeds at once; the traversal must have been begun.
 */
using Common;
using Common.Math;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.OvalTrack")]
    public class GetCoordinateAtCurrentOvalWaypoint : ComponentAction<OvalTrackTraversal>
    {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            result.Value = CachedComponent.CoordinateAtCurrentWaypoint;
            return GoapResult.SUCCESS;
        }
    }
}
