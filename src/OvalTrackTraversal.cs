/*
 * Holds one agent's place on an oval track: the track centre, lane, waypoint index, speed
 * multiplier and a small random offset. Begin must succeed before any waypoint property is read.
 * It picks a random OvalTrack object from the current schedule's special zone, a random lane with
 * its waypoints and speed, and a random starting waypoint. The jogging action reads the current
 * and next positions and calls MoveToNextWaypoint, which wraps around the lane so the path loops.
 */
using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
    public class OvalTrackTraversal : AcademiaComponent
    {
        private int lane;
        private int waypointIndex;
        private float speedMultiplier;

        private TrackWaypointLane laneWaypoints;

        private Schedule schedule;

        private Vector3 trackCenter;
        /// <summary>
        /// Added to both the current and next positions, so the whole lap is shifted by the same
        /// amount.
        /// </summary>
        private Vector3 waypointOffset;

        private void Awake()
        {
            schedule = this.GetRequiredComponent<Schedule>();
        }

        public bool Begin()
        {
            if (!ResolveOvalCenter())
            {
                return false;
            }

            const int LANE_START = 1; // inclusive
            const int LANE_END = OvalTrackWaypointDataSystem.LANE_COUNT + 1; // exclusive
            // Integer Random.Range excludes the upper bound, so lanes run from 1 to LANE_COUNT,
            // matching the one-based lookup in the data system.
            lane = Random.Range(LANE_START, LANE_END);

            laneWaypoints = OvalTrackWaypointDataSystem.GET_LANE_WAYPOINTS.Execute(lane);

            speedMultiplier = OvalTrackWaypointDataSystem.GET_OVAL_TRACK_SPEED_MULTIPLIER.Execute(lane);

            // The same exclusive upper bound keeps the starting index inside the lane's array.
            waypointIndex = Random.Range(0, laneWaypoints.waypoints.Length);

            const float WAYPOINT_OFFSET_FACTOR = 0.25f;
            // The offset lies within a circle of a quarter tile width; a tile width of 1 gives a
            // radius of 0.25.
            float radius = TileUtils.Grid.TileWorldWidth * WAYPOINT_OFFSET_FACTOR;
            waypointOffset = VectorUtils.To3dXy(Random.insideUnitCircle * radius);
            
            return true;
        }

        private bool ResolveOvalCenter()
        {
            ScheduleEntry currentSchedule = schedule.ResolveCurrentSchedule();
            if (currentSchedule == null || currentSchedule.SpecialZone == null)
            {
                return false;
            }

            var ovalTrackZoneObjects = currentSchedule.SpecialZone.GetObjects("OvalTrack");
            if (ovalTrackZoneObjects == null || ovalTrackZoneObjects.Count == 0)
            {
                return false;
            }

            int index = Random.Range(0, ovalTrackZoneObjects.Count);

            ObjectData ovalTrackZoneObject = ovalTrackZoneObjects[index];
            // Besides the assertion, a missing view also makes Begin return false.
            Assertion.AssertNotNull(ovalTrackZoneObject.View);
            if (ovalTrackZoneObject.View == null)
            {
                return false;
            }

            trackCenter = ovalTrackZoneObject.View.transform.position;

            return true;
        }

        /// <summary>
        /// Waypoints are stored in 2D relative to the centre and lifted into 3D before the offset
        /// is added.
        /// </summary>
        public Vector3 CurrentWaypointPosition => trackCenter + VectorUtils.To3dXy(laneWaypoints.waypoints[waypointIndex].localPosition) + waypointOffset;

        public Vector3 NextWaypointPosition
        {
            get
            {
                int nextWaypointIndex = GetNextWaypointIndex();
                return trackCenter + VectorUtils.To3dXy(laneWaypoints.waypoints[nextWaypointIndex].localPosition) + waypointOffset;
            }
        }

        public int CurrentWaypointOrientation => laneWaypoints.waypoints[waypointIndex].orientation;

        public void MoveToNextWaypoint()
        {
            waypointIndex = GetNextWaypointIndex();
        }

        private int GetNextWaypointIndex()
        {
            // Wraps to 0 after the last waypoint: with 8 waypoints, index 7 goes to 0.
            return (waypointIndex + 1) % laneWaypoints.Count;
        }

        public IntVector2 CoordinateAtCurrentWaypoint
        {
            get
            {
                Vector3 currentWaypointPosition = CurrentWaypointPosition;
                // Uses the offset position, so the tile can differ from the one under the bare
                // waypoint.
                Tile tile = TileUtils.Grid.ResolveTileAtWorld(currentWaypointPosition);
                Assertion.AssertNotNull(tile, null);
                return tile.Position;
            }
        }

        public Vector3 WaypointOffset => waypointOffset;

        public float SpeedMultiplier => speedMultiplier;
    }
}
