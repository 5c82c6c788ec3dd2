/*
 * Deletes a route of one type by hovering over it and releasing the left mouse button. Start
 * cancels any open route, disables close-route mode, and hides the tile selector. The selector's
 * position is still used to find the route under the cursor. Each frame looks up that route,
 * updates its highlight, and on release deletes it and dispatches UI_CLICKED.
 */
using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Process for deleting an open route.
    /// </summary>
    internal class DeleteRouteProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly RouteType routeType;
        private RouteManager routeManager;
        /// <summary>
        /// The route currently drawn as selected. It is compared with each frame's lookup so that
        /// the highlight changes only on transitions.
        /// </summary>
        private Route hoveredRoute;

        public DeleteRouteProcess(TileSelector tileSelector, RouteType routeType)
        {
            this.tileSelector = tileSelector;
            this.routeType = routeType;
        }

        public override void Start()
        {
            GameSignals.CANCEL_OPEN_ROUTE.Dispatch();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

            tileSelector.MoveToMousePosition();
            tileSelector.Hide();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();
            CacheRequiredObjects();
            // This local shadows the field. ProcessHoveredRoute decides whether the field changes.
            Route hoveredRoute = routeManager.GetRouteAt(routeType, tileSelector.CurrentPosition);
            ProcessHoveredRoute(hoveredRoute);

            if(Input.GetMouseButtonUp(0))
            {
                if (hoveredRoute != null)
                {
                    // The field is cleared before deletion. Otherwise the next frame's transition
                    // check would call ShowAsNormal on the deleted route.
                    this.hoveredRoute = null;
                    routeManager.DeleteRoute(hoveredRoute);
                    GameSignals.UI_CLICKED.Dispatch();
                }
            }
        }

        private void CacheRequiredObjects()
        {
            if(routeManager == null)
            {
                // RouteManager is fetched by query name on first use and then cached for the life
                // of the process.
                routeManager = QuerySystem.Query<RouteManager>("GetRouteManager");
                Common.Assertion.AssertNotNull(routeManager);
            }
        }

        private void ProcessHoveredRoute(Route route)
        {
            // Example: moving from route A to route B restores A and highlights B. Moving from A
            // to an empty tile only restores A. Staying on A does nothing.
            if(hoveredRoute != route)
            {
                if(hoveredRoute != null)
                {
                    routeManager.ShowAsNormal(hoveredRoute);
                }

                hoveredRoute = route;

                if(hoveredRoute != null)
                {
                    routeManager.ShowAsSelected(hoveredRoute);
                    routeManager.ShowAllWaypointsAsHovered(hoveredRoute);
                }
            }
        }

        public override bool CloseSubPanelsBeforeStart
        {
            get { return false; }
        }
    }
}
