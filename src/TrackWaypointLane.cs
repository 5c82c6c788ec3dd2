/*
 * Serialisable list of one lane's waypoints; Count is the length used to wrap the waypoint index.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public struct TrackWaypointLane
    {
        [SerializeField]
        public TrackWaypointEntry[] waypoints;

        public int Count => waypoints.Length;
    }
}
