using System.Collections.Generic;
using ShadowStar.AStar;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// How a route is drawn: the line along the tiles walked between two waypoints.
    /// </summary>
    public static class RouteView
    {
        /// <summary>
        /// Fills the path with the shortest walk from the start tile to the end tile (reachable
        /// only when there is one) and the line with the centres of its tiles.
        /// </summary>
        public static void PopulateLinePath(TileGrid grid, Tile start, Tile end, AStarPath<Tile> path, List<Vector3> linePositions)
        {
            path.Clear();
            linePositions.Clear();
            var tiles = new List<Tile>();
            if (!TileUtils.FindWalk(grid, start, end, tiles))
            {
                return;
            }

            path.Reachable = true;
            foreach (Tile tile in tiles)
            {
                path.Add(tile);
                linePositions.Add(tile.Cell.centerWorldPosition);
            }
        }
    }
}
