using System.Collections.Generic;
using Common.Math;

namespace Game
{
    /// <summary>
    /// A patrol route of one type of staff: its waypoints in order and the tiles walked between
    /// them. Once closed it loops from its last waypoint back to its first, or goes back and
    /// forth. It is shown selected or not, and each waypoint as normal, hovered or hidden.
    /// </summary>
    public class Route
    {
        /// <summary>
        /// How a waypoint is shown.
        /// </summary>
        public enum WaypointDisplay
        {
            Normal,
            Hovered,
            Hidden
        }

        private readonly List<IntVector2> waypoints = new List<IntVector2>();
        private readonly List<WaypointDisplay> waypointDisplays = new List<WaypointDisplay>();
        private readonly List<IntVector2> path = new List<IntVector2>();

        public Route(RouteType type)
        {
            Type = type;
        }

        public RouteType Type { get; }

        public bool Looping { get; private set; }

        public bool Selected { get; set; }

        public int WaypointCount => waypoints.Count;

        public IntVector2 FirstWaypoint => waypoints[0];

        public IntVector2 LastWaypoint => waypoints[waypoints.Count - 1];

        /// <summary>
        /// The tiles walked, waypoints included, in order.
        /// </summary>
        public IReadOnlyList<IntVector2> Path => path;

        public IntVector2 GetWaypoint(int index)
        {
            return waypoints[index];
        }

        /// <summary>
        /// The index of the waypoint at the position; -1 when none is there.
        /// </summary>
        public int GetIndex(IntVector2 position)
        {
            return waypoints.IndexOf(position);
        }

        /// <summary>
        /// The last waypoint ends the route: clicking it again closes the route back and forth.
        /// </summary>
        public bool IsTerminalPosition(IntVector2 position)
        {
            return waypoints.Count > 0 && LastWaypoint.Equals(position);
        }

        public bool PassesThrough(IntVector2 position)
        {
            return path.Contains(position);
        }

        public void AddWaypoint(IntVector2 position)
        {
            waypoints.Add(new IntVector2(position.x, position.y));
            waypointDisplays.Add(WaypointDisplay.Normal);
        }

        public void SetWaypoint(int index, IntVector2 position)
        {
            waypoints[index] = new IntVector2(position.x, position.y);
        }

        public WaypointDisplay GetWaypointDisplay(int index)
        {
            return waypointDisplays[index];
        }

        public void SetWaypointDisplay(int index, WaypointDisplay display)
        {
            waypointDisplays[index] = display;
        }

        public void Close(bool looping)
        {
            Looping = looping;
        }

        public void SetPath(List<IntVector2> tiles)
        {
            path.Clear();
            path.AddRange(tiles);
        }
    }
}
