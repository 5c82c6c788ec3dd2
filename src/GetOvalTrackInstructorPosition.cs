/*
 * GOAP action that stores the centre of the oval track in the agent's current schedule entry. It
 * fails when there is no entry or special zone, or when the zone is not an oval track.
 */
using System.Collections.Generic;
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.OvalTrack")]
    public class GetOvalTrackInstructorPosition : ComponentAction<Schedule>
    {
        [EditorHint("Selection")]
        public NamedVector3 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            ScheduleEntry currentSchedule = CachedComponent.ResolveCurrentSchedule();
            // The null-conditional covers both a missing schedule entry and a missing zone.
            if (currentSchedule?.SpecialZone == null || !currentSchedule.SpecialZone.Type.EqualsFast(ZoneType.OVAL_TRACK.Id))
            {
                return GoapResult.Failed;
            }

            IReadOnlyList<ObjectData> ovalTrackObjects = currentSchedule.SpecialZone.GetObjects("OvalTrack");
            // Assumes the zone holds at least one OvalTrack object and always takes the first one.
            result.Value = ObjectUtils.ResolveCenter(ovalTrackObjects[0]);

            return GoapResult.SUCCESS;
        }
    }
}
