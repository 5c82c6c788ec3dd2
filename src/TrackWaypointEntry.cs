/*
 * Serialisable waypoint: a 2D position relative to the track centre and an integer orientation
 * that the traversal converts into the character's facing.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public struct TrackWaypointEntry
    {
        public Vector2 localPosition;
        public int orientation;

        public TrackWaypointEntry(Vector2 localPosition, int orientation)
        {
            this.localPosition = localPosition;
            this.orientation = orientation;
        }
    }
}
