/*
 * Scene marker that stores a waypoint's orientation as text.
 */
using UnityEngine;

namespace Game
{
    public class TrackWaypoint : MonoBehaviour
    {
        public string orientation;
    }
}
