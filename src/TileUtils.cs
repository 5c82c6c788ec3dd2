using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Query;
using ShadowStar.AStar;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    public static class TileUtils
    {
        private static readonly int[] NEIGHBOUR_X = { 1, -1, 0, 0 };
        private static readonly int[] NEIGHBOUR_Y = { 0, 0, 1, -1 };

        private static readonly AStarSearch<Tile> SEARCH = new AStarSearch<Tile>(CollectNeighbours);

        /// <summary>The grid that the running search walks.</summary>
        private static TileGrid searchGrid;

        public static TileGrid ResolveTileGrid()
        {
            return QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        /// <summary>
        /// The lot's grid, as ResolveTileGrid answers it.
        /// </summary>
        public static TileGrid Grid => ResolveTileGrid();

        public static TileItemStaticData ResolveStaticData(string itemId)
        {
            return TileItemStaticData.Resolve(itemId);
        }

        /// <summary>
        /// The world centre of the tiles that a layout covers from its lower left tile.
        /// </summary>
        public static Vector3 ResolveImageCenter(Tile minTile, TileItemLayout layout)
        {
            TileGrid grid = Grid;
            Vector3 center = minTile.Cell.centerWorldPosition;
            center.x += (layout.Width - 1) * grid.TileWorldWidth * 0.5f;
            center.y += (layout.Height - 1) * grid.TileWorldHeight * 0.5f;
            return center;
        }

        /// <summary>
        /// True when a character can walk from one tile to the other.
        /// </summary>
        public static bool CanReachByConnection(Tile from, Tile to)
        {
            return FindWalk(Grid, from, to, new List<Tile>());
        }

        /// <summary>
        /// Fills the list with the shortest walk from the start to the end tile, both included, in
        /// steps to the four neighbouring tiles over tiles without a physical blocker. False, with
        /// the list empty, when there is none.
        /// </summary>
        public static bool FindWalk(TileGrid grid, Tile start, Tile end, List<Tile> walk)
        {
            walk.Clear();
            var previous = new Dictionary<Tile, Tile> { [start] = null };
            var frontier = new Queue<Tile>();
            frontier.Enqueue(start);
            while (frontier.Count > 0)
            {
                Tile tile = frontier.Dequeue();
                if (tile == end)
                {
                    for (Tile step = end; step != null; step = previous[step])
                    {
                        walk.Insert(0, step);
                    }
                    return true;
                }

                for (int i = 0; i < NEIGHBOUR_X.Length; i++)
                {
                    Tile neighbour = grid.GetTile(tile.Position.x + NEIGHBOUR_X[i], tile.Position.y + NEIGHBOUR_Y[i]);
                    if (neighbour != null && !neighbour.HasPhysicalBlocker && !previous.ContainsKey(neighbour))
                    {
                        previous[neighbour] = tile;
                        frontier.Enqueue(neighbour);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The tiles walked from a to b along the grid's rows and columns.
        /// </summary>
        public static int TravelDistance(IntVector2 a, IntVector2 b)
        {
            return System.Math.Abs(a.x - b.x) + System.Math.Abs(a.y - b.y);
        }

        /// <summary>
        /// NONE outside the lot.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(IntVector2 position)
        {
            return Grid.GetTileAsOption(position.x, position.y);
        }

        /// <summary>
        /// Null outside the lot.
        /// </summary>
        public static Tile ResolveTile(int x, int y)
        {
            return Grid.GetTile(x, y);
        }

        /// <summary>
        /// Null outside the lot.
        /// </summary>
        public static Tile ResolveTile(this IntVector2 position)
        {
            return Grid.GetTile(position.x, position.y);
        }

        /// <summary>
        /// The tile that covers the world position; null outside the lot.
        /// </summary>
        public static Tile ResolveTile(this Vector3 worldPosition)
        {
            return Grid.ResolveTileAtWorld(worldPosition);
        }

        /// <summary>
        /// The tile that covers the world position; NONE outside the lot.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(this Vector3 worldPosition)
        {
            return Grid.ResolveTileAtWorldAsOption(worldPosition);
        }

        /// <summary>
        /// NONE outside the lot.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(int2 position)
        {
            return Grid.GetTileAsOption(position.x, position.y);
        }
    
        /// <summary>
        /// Fills the path with the shortest way over the four neighbouring tiles from the start to
        /// the nearest goal tile; with no reachability given every step may be made.
        /// </summary>
        public static void ResolvePathWithGoalIdentifier(AStarPath<Tile> path, Tile start, GoalIdentifier<Tile> goal, Option<Reachability<Tile>> reachability)
        {
            Reachability<Tile> steps = null;
            reachability.Match(value => steps = value);
            searchGrid = Grid;
            SEARCH.Resolve(path, start, goal, steps, _ => 0);
        }

        /// <summary>
        /// Fills the path with the shortest way from the start to the destination tile; when none
        /// is in reach, with the way to the reached tile nearest the destination.
        /// </summary>
        public static void ResolvePath(AStarPath<Tile> path, Tile start, Tile destination, Reachability<Tile> reachability)
        {
            searchGrid = Grid;
            SEARCH.Resolve(path, start, new TileGoal(destination), reachability,
                tile => System.Math.Abs(tile.Position.x - destination.Position.x) + System.Math.Abs(tile.Position.y - destination.Position.y));
        }

        private static void CollectNeighbours(Tile tile, List<Tile> neighbours)
        {
            for (int i = 0; i < NEIGHBOUR_X.Length; i++)
            {
                Tile neighbour = searchGrid.GetTile(tile.Position.x + NEIGHBOUR_X[i], tile.Position.y + NEIGHBOUR_Y[i]);
                if (neighbour != null)
                {
                    neighbours.Add(neighbour);
                }
            }
        }

        private sealed class TileGoal : GoalIdentifier<Tile>
        {
            private readonly Tile destination;

            public TileGoal(Tile destination)
            {
                this.destination = destination;
            }

            public bool IsGoal(Tile position)
            {
                return position == destination;
            }
        }
    }
}
