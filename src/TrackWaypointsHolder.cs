/*
 * Scene component that lists one transform per lane.
 */
using UnityEngine;

namespace Game
{
    public class TrackWaypointsHolder : MonoBehaviour
    {
        public Transform[] lanes;
    }
}
