/*
 * Loads lane waypoint data from a JSON text asset on Awake and answers two global queries: a
 * lane's waypoints and a randomised speed multiplier for that lane. Both queries number lanes from
 * 1.
 */
using System;
using Common;
using UnityEngine;

namespace Game
{
    public class OvalTrackWaypointDataSystem : MonoBehaviour
    {
        public static readonly Query<int, float> GET_OVAL_TRACK_SPEED_MULTIPLIER = new Query<int, float>();
        public static readonly Query<int, TrackWaypointLane> GET_LANE_WAYPOINTS = new Query<int, TrackWaypointLane>();

        [SerializeField]
        private TextAsset waypointsJson;

        private TrackWaypointData data;

        public const int LANE_COUNT = 4;
        private float speedInterval;

        private void Awake()
        {
            Assertion.AssertNotNull(waypointsJson);
            data = JsonUtility.FromJson<TrackWaypointData>(waypointsJson.text);
            Assertion.Assert(data.lanes.Length > 0);

            speedInterval = 0.25f;

            GET_OVAL_TRACK_SPEED_MULTIPLIER.RegisterProvider(ResolveLaneSpeed);
            GET_LANE_WAYPOINTS.RegisterProvider((int lane) =>
            {
                // Lane 1 maps to the first array entry.
                return data.lanes[lane - 1];
            });
        }

        private float ResolveLaneSpeed(int lane)
        {
            Assertion.Assert(lane > 0, null);
            // Each lane draws from its own band: with an interval of 0.25, lane 2 gives 1.25 to
            // 1.5, so higher-numbered lanes run faster.
            float a = (lane - 1) * speedInterval;
            float b = lane * speedInterval;

            return 1 + UnityEngine.Random.Range(a, b);
        }
    }
}
