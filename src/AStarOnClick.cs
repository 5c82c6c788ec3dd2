/*
 * On each left mouse release, runs a jump point search from the tile under the cursor to a fixed
 * grid tile. It logs whether a path exists, its tile count and the search time in milliseconds.
 * The screen point is converted with the camera named WorldCamera, looked up in Awake, and the
 * search runs synchronously on the main thread. DoResolution takes the same measurement with the
 * resolution search.
 */
using System.Diagnostics;
using Common;
using ShadowStar.AStar;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Game
{
    public class AStarOnClick : MonoBehaviour
    {
        private readonly AStarResolution<Tile> resolution = new AStarResolution<Tile>();
        private readonly JumpPointSearchResolution jps = new JumpPointSearchResolution();
        private readonly Stopwatch stopwatch = new Stopwatch();

        private Camera worldCamera;

        private void Awake()
        {
            worldCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");
        }

        private void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                ExecuteSearch();
            }
        }

        private void ExecuteSearch()
        {
            TileGrid grid = TileUtils.Grid;
            Tile go = grid.GetTile(5, 84);

            Vector3 pointInWorld = worldCamera.ScreenToWorldPoint(Input.mousePosition);
            // Drops the depth that ScreenToWorldPoint takes from the camera before the tile
            // lookup.
            pointInWorld.z = 0;

            Tile from = grid.ResolveTileAtWorld(pointInWorld);
            
            // Clicks outside the grid resolve to no tile and are ignored.
            if (from == null)
            {
                return;
            }
            
            DoJumpPointSearch(from, go);
        }

        private void DoJumpPointSearch(Tile start, Tile goal)
        {
            // Timing starts before Init, so the logged time includes setup as well as the search
            // itself.
            stopwatch.Restart();
            
            jps.Init(start.Handle, goal.Handle, TileHeuristicCostCalculator.GetInstance(),
                StandardReachability.Instance, true);
            jps.Execute();

            AStarPath<Tile> path = jps.Path;
            Debug.Log($"Path is {(path.Reachable ? "reachable" : "unreachable")} with {path.PathCount} tiles. "
                      + $"Search time: {stopwatch.ElapsedMilliseconds}.");
        }

        private void DoResolution(Tile start, Tile goal)
        {
            Debug.Log($"Search to {goal.Position}");
            
            stopwatch.Restart();
            
            resolution.Init(start.Handle, goal.Handle, TileHeuristicCostCalculator.GetInstance(),
                StandardReachability.Instance);
            resolution.Execute();

            AStarPath<Tile> path = resolution.Path;
            Debug.Log($"Path is {(path.Reachable ? "reachable" : "unreachable")} with {path.PathCount} tiles. "
                      + $"Search time: {stopwatch.ElapsedMilliseconds}.");
        }
    }
}
