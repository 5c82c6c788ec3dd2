using UnityEngine;

namespace Game
{
    /// <summary>
    /// The part of the waypoint editing tool that reads the pointer: hovering a route of the type
    /// shows it and the waypoint under the pointer; a left press on a waypoint picks it up and
    /// drags it, showing the legs to its neighbours from the tile under the pointer, until the
    /// release puts it down there if the tile is valid.
    /// </summary>
    internal partial class EditRouteProcess
    {
        private const int PREVIOUS_LEG = 0;
        private const int NEXT_LEG = 1;

        public override void Process()
        {
            CacheRequiredObjects();
            tileSelector.MoveToMousePosition();
            Tile tile = grid.GetTile(tileSelector.CurrentPosition);
            if (tile == null)
            {
                return;
            }

            if (dragging)
            {
                ProcessDragging(tile);
                return;
            }

            ProcessHoveredRoute(routeManager.GetRouteAt(routeType, tile.Position));
            if (Input.GetMouseButtonDown(0) && hoveredRoute != null && hoveredWaypointIndex >= 0)
            {
                BeginDragging(tile);
            }
        }

        private void BeginDragging(Tile tile)
        {
            selectedRoute = hoveredRoute;
            waypointIndex = hoveredWaypointIndex;
            ClearHoveredWaypoint();
            hoveredRoute = null;

            CacheNeighborWaypoints();
            routeManager.HideWaypoint(selectedRoute, waypointIndex);
            currentPosition.Set(tile.Position);
            dragging = true;
            tileSelector.Show();
            MarkAsValid(tile);
        }

        /// <summary>
        /// Shows the waypoint's marker on the tile and the legs from its previous waypoint and to
        /// its next one.
        /// </summary>
        private void MarkAsValid(Tile tile)
        {
            tileSelector.MarkAsValid();
            UpdateWaypointView(tile);
            HideLines();
            if (previousWaypointTile != null)
            {
                UpdateTentativePath(previousWaypointTile, tile, tentativePaths[PREVIOUS_LEG]);
            }

            if (nextWaypointTile != null)
            {
                UpdateTentativePath(tile, nextWaypointTile, tentativePaths[NEXT_LEG]);
            }
        }
    }
}
