/*
 * Drag support for moving one waypoint of an existing route. The constructor wraps each line view
 * in a TentativePath; at least two are asserted, and all start hidden. Start cancels any open
 * route and disables close-route mode. ProcessDragging expects selectedRoute, waypointIndex and
 * the neighbour tiles to be set already. It tracks the tile under the cursor, marks that tile
 * valid or invalid, and on left release commits the new position when valid, then resets the
 * selection. Hover helpers highlight one waypoint of the route under the cursor.
 */
using Common.Math;

using ShadowStar.AStar;
using UnityEngine;

using System.Collections.Generic;

using Common.Query;

namespace Game
{
    /// <summary>
    /// Process for editing the position of a waypoint.
    /// </summary>
    internal partial class EditRouteProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly RoutePositionView positionView;
        /// <summary>
        /// Each entry owns its own path and point list buffers, reused between updates.
        /// </summary>
        private readonly TentativePath[] tentativePaths;
        private readonly RouteType routeType;

        private TileGrid grid;
        private RouteManager routeManager;
        /// <summary>
        /// The tile the dragged waypoint was last moved to. The reference is readonly, and its
        /// value is changed in place with Set.
        /// </summary>
        private readonly IntVector2 currentPosition = new IntVector2();
        private bool dragging;
        private RouteAssignmentManager assignmentManager;
        private Route hoveredRoute;
        /// <summary>
        /// Taken from Route.GetIndex for the cursor tile at the moment the hovered route changed.
        /// </summary>
        private int hoveredWaypointIndex;

        private Route selectedRoute;
        /// <summary>
        /// -1 means no waypoint is selected. It is reset when a drag ends.
        /// </summary>
        private int waypointIndex = -1;
        /// <summary>
        /// Null when the selected waypoint is the first one (previous) or the last one (next). Null
        /// means no connectivity check on that side.
        /// </summary>
        private Tile previousWaypointTile;
        private Tile nextWaypointTile;

        public EditRouteProcess(TileSelector newTileSelector, RoutePositionView newPositionView, RouteLineView[] lineViews, RouteType routeType)
        {
            tileSelector = newTileSelector;
            positionView = newPositionView;
            tentativePaths = new TentativePath[lineViews.Length];
            for(int i = 0 ; i < lineViews.Length ; i++)
            {
                tentativePaths[i] = new TentativePath(lineViews[i]);
            }
            Common.Assertion.Assert(tentativePaths.Length >= 2);
            HideLines();

            this.routeType = routeType;
            Common.Assertion.AssertNotNull(this.routeType);
        }

        private void HideLines()
        {
            for(int i = 0 ; i < tentativePaths.Length ; i++)
            {
                tentativePaths[i].Hide();
            }
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Common.Assertion.AssertNotNull(grid);

            GameSignals.CANCEL_OPEN_ROUTE.Dispatch();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

            tileSelector.MoveToMousePosition();
            tileSelector.Hide();
        }

        private void CacheNeighborWaypoints()
        {
            // Example: in a route with 4 waypoints, index 0 has no previous tile and uses waypoint
            // 1 as next. Index 3 uses waypoint 2 as previous and has no next tile.
            if(waypointIndex > 0)
            {
                previousWaypointTile = grid.GetTile(selectedRoute.GetWaypoint(waypointIndex - 1));
            }
            else
            {
                previousWaypointTile = null;
            }

            if(waypointIndex < selectedRoute.WaypointCount - 1)
            {
                nextWaypointTile = grid.GetTile(selectedRoute.GetWaypoint(waypointIndex + 1));
            }
            else
            {
                nextWaypointTile = null;
            }
        }

        private void ProcessHoveredRoute(Route route)
        {
            if(hoveredRoute != route)
            {
                if(hoveredRoute != null)
                {
                    ClearHoveredWaypoint();
                }

                hoveredRoute = route;

                if(hoveredRoute != null)
                {
                    // The index is read only when the hovered route changes. Moving along the same
                    // route keeps the first hovered waypoint highlighted.
                    hoveredWaypointIndex = route.GetIndex(tileSelector.CurrentPosition);
                    routeManager.ShowWaypointAsHovered(hoveredRoute, hoveredWaypointIndex);
                }
            }
        }

        private void ClearHoveredWaypoint()
        {
            if(hoveredRoute != null)
            {
                routeManager.ShowAsNormal(hoveredRoute);
                routeManager.ShowWaypointAsNormal(hoveredRoute, hoveredWaypointIndex);
            }
        }

        private void CacheRequiredObjects()
        {
            if(routeManager == null)
            {
                routeManager = QuerySystem.Query<RouteManager>("GetRouteManager");
                Common.Assertion.AssertNotNull(routeManager);
            }
        }

        private void ProcessDragging(Tile tile)
        {
            // Releasing the left button ends the drag whatever the tile's state.
            if(Input.GetMouseButtonUp(0))
            {
                dragging = false;

                tileSelector.Hide();
                // The target is validated again at release. An invalid target leaves the waypoint
                // where it was, but ShowWaypoint still redraws it.
                if(IsValidPosition(tile))
                {
                    routeManager.UpdateWaypoint(selectedRoute, waypointIndex, currentPosition);
                }

                routeManager.ShowWaypoint(selectedRoute, waypointIndex);

                HideLines();
                selectedRoute = null;
                waypointIndex = -1;

                GameSignals.HIDE_ROUTE_DISTANCE_PANEL.Dispatch();
            }
            else
            {
                // The rest is skipped when the cursor is still on the tile handled last frame.
                if(tile.Position.Equals(currentPosition))
                {
                    return;
                }

                currentPosition.Set(tileSelector.CurrentPosition);
                if(IsValidPosition(tile))
                {
                    MarkAsValid(tile);
                }
                else
                {
                    MarkAsInvalid();
                }
            }
        }

        private RouteGrade ResolveTentativeGrade(int pathCount)
        {
            int assigneeCount = assignmentManager.GetAssigneeCount(selectedRoute);
            // The grade comes from the given path count together with the number of assignees on
            // the selected route.
            return assignmentManager.ComputeGrade(pathCount, assigneeCount);
        }

        /// <summary>
        /// Taken by in-reference. The struct is readonly, but its path and point list are
        /// references, so PopulateLinePath fills the shared buffers.
        /// </summary>
        private void UpdateTentativePath(Tile start, Tile end, in TentativePath tentativePath)
        {
            RouteView.PopulateLinePath(grid, start, end, tentativePath.Path, tentativePath.LinePositions);
            tentativePath.UpdateView();
        }

        private void UpdateWaypointView(Tile tile)
        {
            // Only the last waypoint can close a loop. It shows a loop marker on the first
            // waypoint's tile and vice-versa elsewhere. Every other index shows a plain waypoint.
            if(waypointIndex == selectedRoute.WaypointCount - 1)
            {
                if(selectedRoute.FirstWaypoint.Equals(tile.Position))
                {
                    positionView.ShowAsLoop();
                }
                else
                {
                    positionView.ShowAsViceVersa();
                }
            }
            else
            {
                positionView.ShowAsWaypoint();
            }
        }

        private void MarkAsInvalid()
        {
            tileSelector.MarkAsInvalid();
            positionView.ShowAsBlocked();
            HideLines();

            GameSignals.HIDE_ROUTE_DISTANCE_PANEL.Dispatch();
        }

        private bool IsValidPosition(Tile targetTile)
        {
            // Tiles with a physical blocker are always rejected.
            if(targetTile.HasPhysicalBlocker)
            {
                return false;
            }

            // A tile already used by a route of this type (other than the waypoint's own current
            // tile) is allowed only when dragging the last waypoint onto this route's first
            // waypoint. Example: the last waypoint of A,B,C dragged onto A is allowed; dragging B
            // onto A is rejected.
            if (!selectedRoute.GetWaypoint(waypointIndex).Equals(targetTile.Position) && routeManager.HasRoutePosition(routeType, targetTile.Position))
            {
                if (waypointIndex < selectedRoute.WaypointCount - 1)
                {
                    return false;
                }

                if (!selectedRoute.FirstWaypoint.Equals(targetTile.Position))
                {
                    return false;
                }
            }

            // The target must be reachable from the previous waypoint and must reach the next one,
            // in that direction.
            if (previousWaypointTile != null && !TileUtils.CanReachByConnection(previousWaypointTile, targetTile))
            {
                return false;
            }

            if (nextWaypointTile != null && !TileUtils.CanReachByConnection(targetTile, nextWaypointTile))
            {
                return false;
            }

            return true;
        }

        public override bool SuspendIfOverUi
        {
            // Not suspended over UI while dragging, so a drag continues across panels.
            get { return !dragging; }
        }

        public override bool CloseSubPanelsBeforeStart
        {
            get { return false; }
        }

        public override void Pause()
        {
            // Pausing drops the hover highlight so no route stays drawn as hovered.
            ClearHoveredWaypoint();
        }

        /// <summary>
        /// Copies of this struct share the same path, point list and view, so storing it in the
        /// array and passing it around never duplicates buffers.
        /// </summary>
        private readonly struct TentativePath
        {
            public TentativePath(RouteLineView view)
            {
                this.view = view;
                this.path = new AStarPath<Tile>();
                this.linePositions = new List<Vector3>();
            }

            public void Clear()
            {
                path.Clear();
                linePositions.Clear();
            }

            public void UpdateView()
            {
                if(path.Reachable)
                {
                    // Only a reachable path is drawn. ToArray copies the current points into a new
                    // array on each update.
                    view.SetPositions(linePositions.ToArray());
                    view.Show();
                }
                else
                {
                    Hide();
                }
            }

            public void Hide()
            {
                view.Hide();
            }

            public AStarPath<Tile> Path { get { return path; } }
            public RouteLineView View { get { return view; } }
            public List<Vector3> LinePositions { get { return linePositions; } }


            private readonly AStarPath<Tile> path;
            private readonly List<Vector3> linePositions;
            private readonly RouteLineView view;
        }
    }
}
