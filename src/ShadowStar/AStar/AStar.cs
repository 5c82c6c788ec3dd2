using System.Collections.Generic;

namespace ShadowStar.AStar
{
    /// <summary>
    /// A* over node handles: the cheapest way from the start's node to the goal's, a step to one
    /// of a handle's neighbours at a time, where the reachability lets it be made (AStarSearch).
    /// </summary>
    public class AStar<T> : GoalIdentifier<T>
    {
        private readonly Dictionary<T, NodeHandle<T>> handles = new Dictionary<T, NodeHandle<T>>();
        private readonly AStarSearch<T> search;
        private T goal;
        private HeuristicCostCalculator<T> heuristic;

        public AStar()
        {
            search = new AStarSearch<T>(CollectNeighbours);
        }

        public void ResolvePath(AStarPath<T> path, NodeHandle<T> start, NodeHandle<T> goal,
            HeuristicCostCalculator<T> heuristic, Reachability<T> reachability)
        {
            handles.Clear();
            handles[start.Node] = start;
            this.goal = goal.Node;
            this.heuristic = heuristic;
            search.Resolve(path, start.Node, this, reachability, EstimateSteps);
        }

        public bool IsGoal(T node)
        {
            return EqualityComparer<T>.Default.Equals(node, goal);
        }

        /// <summary>Whole steps, rounded down so that the estimate stays below the cost.</summary>
        private int EstimateSteps(T node)
        {
            return (int)heuristic.ComputeCost(node, goal);
        }

        private void CollectNeighbours(T node, List<T> neighbours)
        {
            foreach (NodeHandle<T> neighbour in handles[node].Neighbours)
            {
                handles[neighbour.Node] = neighbour;
                neighbours.Add(neighbour.Node);
            }
        }
    }
}
