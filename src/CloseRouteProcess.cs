/*
 * Finishes the open route of one route type by clicking a position. Start shows the default view
 * and clears the open route. Each frame, the base logic runs first, and then the marker is shown
 * as a loop when hovering the first waypoint, otherwise as vice-versa. A click calls CloseRoute
 * instead of adding a waypoint.
 */
using Common.Math;

namespace Game
{
	/// <summary>
	/// Input process for closing a route by clicking on its start position.
	/// </summary>
	internal class CloseRouteProcess : AddRoutePositionProcess
	{
	    public CloseRouteProcess(TileSelector tileSelector, RoutePositionView positionView, RouteType routeType) : base(tileSelector, positionView, routeType)
	    {
	        
	    }

		protected override void DoCustomStart()
		{
			// The position argument is ignored by the override below, so null is passed.
			ShowDefaultPositionView(null);
			ClearOpenRoute();
		}

	    public override void Process()
	    {
	        base.Process();

            if(TileSelector.Valid && OpenRoute != null && OpenRoute.WaypointCount > 0)
            {
                if(CurrentPosition.Equals(OpenRoute.GetWaypoint(0)))
                {
                    PositionView.ShowAsLoop();
                }
                else
                {
                    PositionView.ShowAsViceVersa();
                }
            }
	    }

		protected override bool IsValidPosition(IntVector2 position)
		{
			// Anything the base class accepts is accepted here too. The checks below only widen
			// what counts as valid.
			if (base.IsValidPosition(position))
			{
				return true;
			}

			if (OpenRoute.WaypointCount == 0)
			{
				return false;
			}
			
			// A tile that belongs to a different route of the same type is rejected.
			var tempRoute = RouteManager.GetRouteAt(RouteType, position);
			if (tempRoute != null && tempRoute != OpenRoute)
			{
				return false;
			}

			// Otherwise the tile must be the open route's first waypoint, and the route needs at
			// least two waypoints. For example, with waypoints A,B, clicking A closes the loop,
			// but with only A it does not.
			return position.Equals(OpenRoute.FirstWaypoint) && OpenRoute.WaypointCount > 1;
		}

	    protected override void ShowDefaultPositionView(IntVector2 position)
		{
			PositionView.ShowAsViceVersa();
			PositionView.HideNumber();
		}

		protected override void DispatchSignalOnClick(IntVector2 position)
		{
			CloseRoute(position);
		}
	}
}
