/*
 * Places the waypoints of a route of one RouteType with the mouse. Start caches the grid and the
 * lot's maximum coordinates, then DoCustomStart asks for a fresh open route. The open route and
 * route manager are fetched lazily by CacheRequiredObjects during Process. ClearOpenRoute drops
 * the cached route reference whenever a route is opened or closed, so the next frame picks up the
 * new one. Each frame validates the hovered tile, redraws the preview line from the last waypoint
 * when the cursor reaches a new tile, and on click either appends a waypoint or closes the route.
 * Subclasses can override starting, validation, view and click handling.
 */
namespace Game
{
    using Common;
    using Common.Query;
    using Common.Signal;
    using Unity.Mathematics;
    using UnityEngine;

    internal class AddRoutePositionProcess : InputProcessAdapter
    {
        /// <summary>
        /// Last hovered position that was recorded. Process compares against it so the preview line
        /// is redrawn only when the cursor reaches a different tile.
        /// </summary>
        private readonly Common.Math.IntVector2 currentPosition = new Common.Math.IntVector2();

        private readonly TileSelector tileSelector;

        private readonly RoutePositionView positionView;

        private TileGrid grid;

        private readonly RouteType routeType;

        private Route openRoute;

        private RouteManager routeManager;

        private int2 maxLotPos;

        public AddRoutePositionProcess(
            TileSelector tileSelector,
            RoutePositionView positionView,
            RouteType routeType)
        {
            this.tileSelector = tileSelector;
            this.positionView = positionView;
            this.routeType = routeType;

            Assertion.AssertNotNull(this.routeType);
        }

        public override void Start()
        {
            this.grid = TileUtils.Grid;
            Assertion.AssertNotNull(this.grid);

            this.tileSelector.MoveToMousePosition();
            this.tileSelector.Show();

            this.ResolveMaxLot();
            this.DoCustomStart();
        }

        protected virtual void DoCustomStart()
        {
            this.positionView.ShowAsWaypoint();
            this.positionView.HideNumber();

            this.OpenNewRoute();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

            this.ClearOpenRoute();
        }

        private void ResolveMaxLot()
        {
            this.maxLotPos.x = GameQueries.GET_LOT_MAX_POS_X.Execute();
            this.maxLotPos.y = GameQueries.GET_LOT_MAX_POS_Y.Execute();
        }

        private void OpenNewRoute()
        {
            var signal = GameSignals.OPEN_NEW_ROUTE;
            signal.ClearParameters();
            signal.AddParameter("RouteType", this.routeType);
            signal.Dispatch();
        }

        public override void Process()
        {
            this.UpdateTileSelector();

            var tile = this.grid.GetTile(this.tileSelector.CurrentPosition);

            if (tile == null)
            {
                this.MarkAsInvalid();
                // Records -1000,-1000 while off the grid, so the redraw check below compares the
                // next hovered grid tile against that value rather than the last real tile.
                this.currentPosition.Set(-1000, -1000);
                return;
            }

            if (tile.HasPhysicalBlocker)
            {
                this.currentPosition.Set(this.tileSelector.CurrentPosition);
                this.MarkAsInvalid();
                return;
            }

            // Must run before IsValidPosition and the WaypointCount check below, because both
            // dereference openRoute and routeManager.
            this.CacheRequiredObjects();

            if (!this.IsValidPosition(this.tileSelector.CurrentPosition))
            {
                this.currentPosition.Set(this.tileSelector.CurrentPosition);
                this.MarkAsInvalid();
                return;
            }

            // With no waypoints there is nothing to connect from, so the reachability test and the
            // preview redraw are skipped.
            if (this.openRoute.WaypointCount > 0)
            {
                // Tiles that cannot be reached by connection from the last waypoint are rejected.
                // Unlike the earlier invalid cases, this one leaves currentPosition unchanged.
                if (!TileUtils.CanReachByConnection(this.grid.GetTile(this.openRoute.LastWaypoint), tile))
                {
                    this.MarkAsInvalid();
                    return;
                }

                if (this.currentPosition.Equals(this.tileSelector.CurrentPosition) == false)
                {
                    this.currentPosition.Set(this.tileSelector.CurrentPosition);
                    var signal = GameSignals.REDRAW_OPEN_LINE_ROUTE;
                    signal.ClearParameters();
                    signal.AddParameter("TilePosition", this.currentPosition);
                    signal.Dispatch();
                }
            }

            this.ShowDefaultPositionView(this.tileSelector.CurrentPosition);

            if (Input.GetMouseButtonDown(0) && this.tileSelector.Valid)
            {
                this.DispatchSignalOnClick(tile.Position);
                GameSignals.UI_CLICKED.Dispatch();
            }
        }

        public override void Cancel()
        {
            this.OpenNewRoute();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

            this.ClearOpenRoute();
        }

        private void CacheRequiredObjects()
        {
            if (this.routeManager == null)
            {
                this.routeManager = QuerySystem.Query<RouteManager>("GetRouteManager");
                Assertion.AssertNotNull(this.routeManager);
            }

            // Re-fetched only after ClearOpenRoute has set it to null, so a route opened by a
            // signal is picked up on the next Process call.
            this.openRoute ??= this.routeManager.OpenRoute;
        }

        /// <summary>
        /// The checks run in order. Positions past the lot's maximum x or y are rejected first.
        /// Next, the loop start and terminal positions are accepted even though they already belong
        /// to a route. Any other position is valid only if no route of this type uses it. Example:
        /// with maxLotPos (50, 40), position (51, 10) fails before any route lookup. Only the upper
        /// bounds are checked here.
        /// </summary>
        protected virtual bool IsValidPosition(Common.Math.IntVector2 position)
        {
            if (position.x > this.maxLotPos.x || position.y > this.maxLotPos.y)
            {
                return false;
            }

            if (this.IsLoopingPosition(position))
            {
                return true;
            }

            if (this.openRoute.IsTerminalPosition(position))
            {
                return true;
            }

            return this.routeManager.HasRoutePosition(this.routeType, position) == false;
        }

        private bool IsLoopingPosition(Common.Math.IntVector2 position)
        {
            // Requires at least two waypoints, so hovering the only waypoint is not treated as
            // closing a loop.
            return this.openRoute.WaypointCount > 1 && this.openRoute.FirstWaypoint.Equals(position);
        }

        private void MarkAsInvalid()
        {
            this.tileSelector.MarkAsInvalid();
            this.positionView.ShowAsBlocked();
            GameSignals.HIDE_OPEN_LINE_ROUTE.Dispatch();
        }

        protected virtual void ShowDefaultPositionView(Common.Math.IntVector2 position)
        {
            if (this.IsLoopingPosition(position))
            {
                this.positionView.ShowAsLoop();
            }
            else if (this.openRoute.IsTerminalPosition(position))
            {
                this.positionView.ShowAsViceVersa();
            }
            else
            {
                this.positionView.ShowAsWaypoint();
            }

            this.positionView.HideNumber();
        }

        /// <summary>
        /// Clicking the loop start or a terminal position closes the route; any other valid tile is
        /// appended as a waypoint through ADD_ROUTE_POSITION.
        /// </summary>
        protected virtual void DispatchSignalOnClick(Common.Math.IntVector2 position)
        {
            if (this.IsLoopingPosition(position) || this.openRoute.IsTerminalPosition(position))
            {
                this.CloseRoute(position);
            }
            else
            {
                var signal = GameSignals.ADD_ROUTE_POSITION;
                signal.ClearParameters();
                signal.AddParameter("TilePosition", position);
                signal.Dispatch();
            }
        }

        /// <summary>
        /// Closes the route at the clicked position, drops the cached route, immediately opens a
        /// new route of the same type, and then fires the route type's own close signal.
        /// </summary>
        protected void CloseRoute(Common.Math.IntVector2 position)
        {
            var signal = GameSignals.CLOSE_ROUTE;
            signal.ClearParameters();
            signal.AddParameter("TilePosition", position);
            signal.Dispatch();

            this.ClearOpenRoute();

            var openRoute = GameSignals.OPEN_NEW_ROUTE;
            openRoute.ClearParameters();
            openRoute.AddParameter("RouteType", this.routeType);
            openRoute.Dispatch();

            this.routeType.OnCloseRouteSignal.Dispatch();
        }

        /// <summary>
        /// Colours the selector using only tile existence and blockers. Process then applies the
        /// stricter route rules through MarkAsInvalid.
        /// </summary>
        private void UpdateTileSelector()
        {
            this.tileSelector.MoveToMousePosition();

            var tile = this.grid.GetTile(this.tileSelector.CurrentPosition);
            if (tile == null)
            {
                this.tileSelector.MarkAsInvalid();
                return;
            }

            if (tile.HasPhysicalBlocker)
            {
                this.tileSelector.MarkAsInvalid();
                return;
            }

            this.tileSelector.MarkAsValid();
        }

        /// <summary>
        /// Also hides the preview line, which Resume does not restore; the next Process redraw
        /// brings it back.
        /// </summary>
        public override void Pause()
        {
            this.tileSelector.Hide();
            GameSignals.HIDE_OPEN_LINE_ROUTE.Dispatch();
        }

        public override void Resume()
        {
            this.tileSelector.Show();
        }

        protected RoutePositionView PositionView => this.positionView;

        protected RouteType RouteType => this.routeType;

        public override bool CloseSubPanelsBeforeStart => false;

        protected Route OpenRoute => this.openRoute;

        protected Common.Math.IntVector2 CurrentPosition => this.currentPosition;

        protected TileSelector TileSelector => this.tileSelector;

        protected RouteManager RouteManager => this.routeManager;

        protected void ClearOpenRoute()
        {
            this.openRoute = null;
        }
    }
}
