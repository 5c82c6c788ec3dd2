using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Xml;
using ShadowStar.AStar;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the staff's patrol routes ("GetRouteManager"): the route being drawn (OPEN_NEW_ROUTE
    /// opens one of a type, ADD_ROUTE_POSITION adds a waypoint to it, CLOSE_ROUTE closes it,
    /// CANCEL_OPEN_ROUTE drops its waypoints) and the closed routes, which the route tools
    /// edit, delete and show. Each route's tiles are the shortest walks between its waypoints.
    /// </summary>
    public class RouteManager : SignalHandlerAcademiaComponent
    {
        private readonly List<Route> routes = new List<Route>();
        private readonly AStarPath<Tile> legPath = new AStarPath<Tile>();
        private readonly List<Vector3> legLine = new List<Vector3>();
        private readonly List<IntVector2> walk = new List<IntVector2>();

        /// <summary>
        /// The route being drawn; null until one is opened.
        /// </summary>
        public Route OpenRoute { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            QuerySystem.RegisterResolver("GetRouteManager", request => this);
            AddSignalListener(GameSignals.OPEN_NEW_ROUTE, parameters => OpenRoute = new Route((RouteType)parameters.GetParameter("RouteType")));
            AddSignalListener(GameSignals.ADD_ROUTE_POSITION, OnAddRoutePosition);
            AddSignalListener(GameSignals.CLOSE_ROUTE, OnCloseRoute);
            AddSignalListener(GameSignals.CANCEL_OPEN_ROUTE, OnCancelOpenRoute);
        }

        private void OnAddRoutePosition(ISignalParameters parameters)
        {
            OpenRoute.AddWaypoint((IntVector2)parameters.GetParameter("TilePosition"));
            RebuildPath(OpenRoute);
        }

        /// <summary>
        /// Closing on the first waypoint makes a loop; on the last, a back-and-forth route; on
        /// another tile, that tile becomes the last waypoint of a back-and-forth route.
        /// </summary>
        private void OnCloseRoute(ISignalParameters parameters)
        {
            var position = (IntVector2)parameters.GetParameter("TilePosition");
            Route route = OpenRoute;
            bool looping = route.WaypointCount > 1 && route.FirstWaypoint.Equals(position);
            if (!looping && !route.IsTerminalPosition(position))
            {
                route.AddWaypoint(position);
            }
            route.Close(looping);
            RebuildPath(route);
            routes.Add(route);
            OpenRoute = null;
        }

        private void OnCancelOpenRoute(ISignalParameters parameters)
        {
            if (OpenRoute != null)
            {
                OpenRoute = new Route(OpenRoute.Type);
            }
        }

        /// <summary>
        /// True when a route of the type, the one being drawn included, has a waypoint there.
        /// </summary>
        public bool HasRoutePosition(RouteType routeType, IntVector2 position)
        {
            foreach (Route route in RoutesOfType(routeType))
            {
                if (route.GetIndex(position) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The route of the type, the one being drawn included, that passes through the tile;
        /// null when none does.
        /// </summary>
        public Route GetRouteAt(RouteType routeType, IntVector2 position)
        {
            foreach (Route route in RoutesOfType(routeType))
            {
                if (route.PassesThrough(position))
                {
                    return route;
                }
            }
            return null;
        }

        private IEnumerable<Route> RoutesOfType(RouteType routeType)
        {
            if (OpenRoute != null && OpenRoute.Type == routeType)
            {
                yield return OpenRoute;
            }
            foreach (Route route in routes)
            {
                if (route.Type == routeType)
                {
                    yield return route;
                }
            }
        }

        public void DeleteRoute(Route route)
        {
            routes.Remove(route);
        }

        public void UpdateWaypoint(Route route, int index, IntVector2 position)
        {
            route.SetWaypoint(index, position);
            RebuildPath(route);
        }

        /// <summary>
        /// Not selected, with every waypoint that shows shown as normal.
        /// </summary>
        public void ShowAsNormal(Route route)
        {
            route.Selected = false;
            for (int i = 0; i < route.WaypointCount; i++)
            {
                if (route.GetWaypointDisplay(i) == Route.WaypointDisplay.Hovered)
                {
                    route.SetWaypointDisplay(i, Route.WaypointDisplay.Normal);
                }
            }
        }

        public void ShowAsSelected(Route route)
        {
            route.Selected = true;
        }

        public void ShowAllWaypointsAsHovered(Route route)
        {
            for (int i = 0; i < route.WaypointCount; i++)
            {
                ShowWaypointAsHovered(route, i);
            }
        }

        /// <summary>
        /// An index that is no waypoint's (-1, for a tile the route only passes through) shows
        /// nothing.
        /// </summary>
        public void ShowWaypointAsHovered(Route route, int index)
        {
            SetWaypointDisplay(route, index, Route.WaypointDisplay.Hovered);
        }

        public void ShowWaypointAsNormal(Route route, int index)
        {
            SetWaypointDisplay(route, index, Route.WaypointDisplay.Normal);
        }

        public void ShowWaypoint(Route route, int index)
        {
            SetWaypointDisplay(route, index, Route.WaypointDisplay.Normal);
        }

        public void HideWaypoint(Route route, int index)
        {
            SetWaypointDisplay(route, index, Route.WaypointDisplay.Hidden);
        }

        private static void SetWaypointDisplay(Route route, int index, Route.WaypointDisplay display)
        {
            if (index >= 0 && index < route.WaypointCount)
            {
                route.SetWaypointDisplay(index, display);
            }
        }

        /// <summary>
        /// The tiles of each leg between waypoints in turn, and of the leg back to the first
        /// waypoint for a loop.
        /// </summary>
        private void RebuildPath(Route route)
        {
            TileGrid grid = TileUtils.ResolveTileGrid();
            walk.Clear();
            if (route.WaypointCount > 0)
            {
                walk.Add(route.FirstWaypoint);
            }
            for (int i = 1; i < route.WaypointCount; i++)
            {
                AddLeg(grid, route.GetWaypoint(i - 1), route.GetWaypoint(i));
            }
            if (route.Looping)
            {
                AddLeg(grid, route.LastWaypoint, route.FirstWaypoint);
            }
            route.SetPath(walk);
        }

        /// <summary>
        /// The leg's tiles after its start, which the walk already holds.
        /// </summary>
        private void AddLeg(TileGrid grid, IntVector2 from, IntVector2 to)
        {
            RouteView.PopulateLinePath(grid, grid.GetTile(from), grid.GetTile(to), legPath, legLine);
            legPath.RestartPath();
            if (legPath.HasMorePath())
            {
                legPath.NextPath();
            }
            while (legPath.HasMorePath())
            {
                walk.Add(legPath.NextPath().Position);
            }
        }

        /// <summary>The kinds of route, by the index they are saved under.</summary>
        private static readonly RouteType[] ROUTE_TYPES = { RouteType.JANITOR, RouteType.MONITOR, RouteType.WORKER };

        /// <summary>
        /// A load starts without routes: the running game's are dropped.
        /// </summary>
        public override void Load()
        {
            routes.Clear();
            OpenRoute = null;
        }

        /// <summary>
        /// Saves each closed route: its kind, whether it loops and its waypoints.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            foreach (Route route in routes)
            {
                var waypoints = new List<string>();
                for (int i = 0; i < route.WaypointCount; i++)
                {
                    waypoints.Add(route.GetWaypoint(i).x + " " + route.GetWaypoint(i).y);
                }
                writer.WriteStartElement("Route");
                writer.WriteAttributeString("Type", System.Array.IndexOf(ROUTE_TYPES, route.Type).ToString());
                writer.WriteAttributeString("Looping", route.Looping.ToString());
                writer.WriteAttributeString("Waypoints", string.Join(";", waypoints));
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                var route = new Route(ROUTE_TYPES[child.GetAttributeAsInt("Type")]);
                foreach (string waypoint in child.GetAttribute("Waypoints").Split(';'))
                {
                    string[] xy = waypoint.Split(' ');
                    route.AddWaypoint(new IntVector2(int.Parse(xy[0]), int.Parse(xy[1])));
                }
                route.Close(child.GetAttributeAsBool("Looping"));
                RebuildPath(route);
                routes.Add(route);
            }
        }
    }
}
