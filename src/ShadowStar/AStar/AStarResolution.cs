namespace ShadowStar.AStar
{
    /// <summary>
    /// One search between two node handles, made ready by Init and run by Execute; Path holds its
    /// result.
    /// </summary>
    public class AStarResolution<T>
    {
        private readonly AStar<T> aStar = new AStar<T>();
        private NodeHandle<T> start;
        private NodeHandle<T> goal;
        private HeuristicCostCalculator<T> heuristic;
        private Reachability<T> reachability;

        public AStarPath<T> Path { get; } = new AStarPath<T>();

        public void Init(NodeHandle<T> start, NodeHandle<T> goal, HeuristicCostCalculator<T> heuristic,
            Reachability<T> reachability)
        {
            this.start = start;
            this.goal = goal;
            this.heuristic = heuristic;
            this.reachability = reachability;
        }

        public void Execute()
        {
            aStar.ResolvePath(Path, start, goal, heuristic, reachability);
        }
    }
}
