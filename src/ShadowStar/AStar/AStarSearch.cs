using System;
using System.Collections.Generic;

namespace ShadowStar.AStar
{
    /// <summary>
    /// A* over a graph whose nodes name their neighbours, every step costing one: fills a path with
    /// the cheapest way from the start (included) to the first goal. With no goal in reach, the path
    /// holds the way to the node that the heuristic puts nearest the goal, and is not Reachable.
    /// </summary>
    public class AStarSearch<T>
    {
        private readonly Action<T, List<T>> collectNeighbours;
        private readonly PriorityQueue<T, int> open = new PriorityQueue<T, int>();
        private readonly Dictionary<T, int> costs = new Dictionary<T, int>();
        private readonly Dictionary<T, T> previous = new Dictionary<T, T>();
        private readonly List<T> neighbours = new List<T>(8);
        private readonly Stack<T> reversed = new Stack<T>();

        /// <param name="collectNeighbours">Adds a node's neighbours to the list.</param>
        public AStarSearch(Action<T, List<T>> collectNeighbours)
        {
            this.collectNeighbours = collectNeighbours;
        }

        /// <param name="reachability">Null lets every step be made.</param>
        /// <param name="heuristic">The estimated steps left from a node; it must not overestimate.</param>
        public void Resolve(AStarPath<T> path, T start, GoalIdentifier<T> goal, Reachability<T> reachability, Func<T, int> heuristic)
        {
            path.Clear();
            open.Clear();
            costs.Clear();
            previous.Clear();

            costs[start] = 0;
            open.Enqueue(start, heuristic(start));
            T nearest = start;
            int nearestEstimate = heuristic(start);
            while (open.TryDequeue(out T node, out int priority))
            {
                int cost = costs[node];
                if (priority > cost + heuristic(node))
                {
                    // A cheaper way to the node was queued after this one.
                    continue;
                }
                if (goal.IsGoal(node))
                {
                    Fill(path, node);
                    path.Reachable = true;
                    return;
                }
                if (heuristic(node) < nearestEstimate)
                {
                    nearest = node;
                    nearestEstimate = heuristic(node);
                }

                neighbours.Clear();
                collectNeighbours(node, neighbours);
                foreach (T neighbour in neighbours)
                {
                    if (reachability != null && !reachability.IsReachable(node, neighbour))
                    {
                        continue;
                    }
                    if (costs.TryGetValue(neighbour, out int known) && known <= cost + 1)
                    {
                        continue;
                    }
                    costs[neighbour] = cost + 1;
                    previous[neighbour] = node;
                    open.Enqueue(neighbour, cost + 1 + heuristic(neighbour));
                }
            }
            Fill(path, nearest);
        }

        private void Fill(AStarPath<T> path, T end)
        {
            reversed.Clear();
            for (T node = end; ; node = previous[node])
            {
                reversed.Push(node);
                if (!previous.ContainsKey(node))
                {
                    break;
                }
            }
            while (reversed.Count > 0)
            {
                path.Add(reversed.Pop());
            }
        }
    }
}
