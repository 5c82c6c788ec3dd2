using System.Collections.Generic;
using Common.Signal;
using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// Jump point search over the lot's tiles, moving in eight directions but cutting no corner (a
    /// diagonal step needs both tiles beside it to be reachable). Each expanded tile is announced
    /// (PROCESSED_NODE, after START_JPE) for debug views. Path holds the jump points from start to
    /// goal, or every tile between them when Init asks to fill it; it stays empty when the goal is
    /// out of reach.
    /// </summary>
    public class JumpPointSearchResolution
    {
        private readonly PriorityQueue<Tile, float> open = new PriorityQueue<Tile, float>();
        private readonly Dictionary<Tile, float> costs = new Dictionary<Tile, float>();
        private readonly Dictionary<Tile, Tile> parents = new Dictionary<Tile, Tile>();
        private readonly List<Tile> neighbours = new List<Tile>(8);
        private readonly Stack<Tile> jumpPoints = new Stack<Tile>();

        private TileGrid grid;
        private Tile start;
        private Tile goal;
        private HeuristicCostCalculator<Tile> heuristic;
        private Reachability<Tile> reachability;
        private bool fillPath;

        public AStarPath<Tile> Path { get; } = new AStarPath<Tile>();

        public void Init(NodeHandle<Tile> start, NodeHandle<Tile> goal, HeuristicCostCalculator<Tile> heuristic,
            Reachability<Tile> reachability, bool fillPath)
        {
            this.start = start.Node;
            this.goal = goal.Node;
            this.heuristic = heuristic;
            this.reachability = reachability;
            this.fillPath = fillPath;
        }

        public void Execute()
        {
            Path.Clear();
            open.Clear();
            costs.Clear();
            parents.Clear();
            grid = TileUtils.Grid;
            GameSignals.START_JPE.Dispatch();

            costs[start] = 0;
            open.Enqueue(start, heuristic.ComputeCost(start, goal));
            while (open.TryDequeue(out Tile tile, out float priority))
            {
                float cost = costs[tile];
                if (priority > cost + heuristic.ComputeCost(tile, goal) + 0.001f)
                {
                    // A cheaper way to the tile was queued after this one.
                    continue;
                }

                Signal processed = GameSignals.PROCESSED_NODE;
                processed.ClearParameters();
                processed.AddParameter("Tile", tile);
                processed.Dispatch();

                if (tile == goal)
                {
                    FillPath();
                    Path.Reachable = true;
                    return;
                }

                CollectNeighbours(tile);
                foreach (Tile neighbour in neighbours)
                {
                    Tile jumpPoint = Jump(neighbour.Position.x, neighbour.Position.y, tile.Position.x, tile.Position.y);
                    if (jumpPoint == null)
                    {
                        continue;
                    }
                    float jumpCost = cost + heuristic.ComputeCost(tile, jumpPoint);
                    if (costs.TryGetValue(jumpPoint, out float known) && known <= jumpCost)
                    {
                        continue;
                    }
                    costs[jumpPoint] = jumpCost;
                    parents[jumpPoint] = tile;
                    open.Enqueue(jumpPoint, jumpCost + heuristic.ComputeCost(jumpPoint, goal));
                }
            }
        }

        private bool IsWalkable(int x, int y)
        {
            Tile tile = grid.GetTile(x, y);
            return tile != null && reachability.IsReachable(null, tile);
        }

        /// <summary>
        /// The tiles worth a jump from the tile: every reachable one from the start, else those
        /// that the direction from its parent leaves (natural and forced neighbours).
        /// </summary>
        private void CollectNeighbours(Tile tile)
        {
            neighbours.Clear();
            int x = tile.Position.x;
            int y = tile.Position.y;
            if (!parents.TryGetValue(tile, out Tile parent))
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        if ((dx != 0 || dy != 0) && IsWalkable(x + dx, y + dy)
                            && (dx == 0 || dy == 0 || (IsWalkable(x + dx, y) && IsWalkable(x, y + dy))))
                        {
                            neighbours.Add(grid.GetTile(x + dx, y + dy));
                        }
                    }
                }
                return;
            }

            int px = System.Math.Sign(x - parent.Position.x);
            int py = System.Math.Sign(y - parent.Position.y);
            if (px != 0 && py != 0)
            {
                AddIfWalkable(x, y + py);
                AddIfWalkable(x + px, y);
                if (IsWalkable(x, y + py) && IsWalkable(x + px, y))
                {
                    AddIfWalkable(x + px, y + py);
                }
                return;
            }

            // Moving straight: ahead, the sides, and the diagonals ahead that cut no corner.
            int sx = py != 0 ? 1 : 0;
            int sy = px != 0 ? 1 : 0;
            bool ahead = IsWalkable(x + px, y + py);
            bool side = IsWalkable(x + sx, y + sy);
            bool otherSide = IsWalkable(x - sx, y - sy);
            if (ahead)
            {
                AddIfWalkable(x + px, y + py);
                if (side)
                {
                    AddIfWalkable(x + px + sx, y + py + sy);
                }
                if (otherSide)
                {
                    AddIfWalkable(x + px - sx, y + py - sy);
                }
            }
            if (side)
            {
                AddIfWalkable(x + sx, y + sy);
            }
            if (otherSide)
            {
                AddIfWalkable(x - sx, y - sy);
            }
        }

        private void AddIfWalkable(int x, int y)
        {
            if (IsWalkable(x, y))
            {
                neighbours.Add(grid.GetTile(x, y));
            }
        }

        /// <summary>
        /// Goes on from (px, py) through (x, y) in the same direction until the goal, a tile with a
        /// forced neighbour or, going diagonally, a tile from which a straight jump finds one; null
        /// at a blocker.
        /// </summary>
        private Tile Jump(int x, int y, int px, int py)
        {
            int dx = x - px;
            int dy = y - py;
            while (true)
            {
                if (!IsWalkable(x, y))
                {
                    return null;
                }
                Tile tile = grid.GetTile(x, y);
                if (tile == goal)
                {
                    return tile;
                }

                if (dx != 0 && dy != 0)
                {
                    if (Jump(x + dx, y, x, y) != null || Jump(x, y + dy, x, y) != null)
                    {
                        return tile;
                    }
                }
                else if (dx != 0)
                {
                    if ((IsWalkable(x, y - 1) && !IsWalkable(x - dx, y - 1)) || (IsWalkable(x, y + 1) && !IsWalkable(x - dx, y + 1)))
                    {
                        return tile;
                    }
                }
                else if ((IsWalkable(x - 1, y) && !IsWalkable(x - 1, y - dy)) || (IsWalkable(x + 1, y) && !IsWalkable(x + 1, y - dy)))
                {
                    return tile;
                }

                if (!IsWalkable(x + dx, y) || !IsWalkable(x, y + dy))
                {
                    return null;
                }
                x += dx;
                y += dy;
            }
        }

        private void FillPath()
        {
            jumpPoints.Clear();
            for (Tile tile = goal; tile != null; tile = parents.GetValueOrDefault(tile))
            {
                jumpPoints.Push(tile);
            }

            Tile previous = null;
            while (jumpPoints.Count > 0)
            {
                Tile jumpPoint = jumpPoints.Pop();
                if (fillPath && previous != null)
                {
                    // A jump goes one way, straight or diagonal, so the tiles between follow it.
                    int dx = System.Math.Sign(jumpPoint.Position.x - previous.Position.x);
                    int dy = System.Math.Sign(jumpPoint.Position.y - previous.Position.y);
                    for (Tile step = grid.GetTile(previous.Position.x + dx, previous.Position.y + dy); step != jumpPoint;
                         step = grid.GetTile(step.Position.x + dx, step.Position.y + dy))
                    {
                        Path.Add(step);
                    }
                }
                Path.Add(jumpPoint);
                previous = jumpPoint;
            }
        }
    }
}
