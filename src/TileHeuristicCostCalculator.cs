using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// The cost of the shortest way between two tiles on an open lot, with straight steps costing
    /// one and diagonal ones the square root of two (the octile distance).
    /// </summary>
    public class TileHeuristicCostCalculator : HeuristicCostCalculator<Tile>
    {
        public const float DIAGONAL_COST = 1.41421356f;

        private static readonly TileHeuristicCostCalculator INSTANCE = new TileHeuristicCostCalculator();

        public static TileHeuristicCostCalculator GetInstance()
        {
            return INSTANCE;
        }

        public float ComputeCost(Tile start, Tile goal)
        {
            int x = System.Math.Abs(start.Position.x - goal.Position.x);
            int y = System.Math.Abs(start.Position.y - goal.Position.y);
            return System.Math.Max(x, y) + (DIAGONAL_COST - 1f) * System.Math.Min(x, y);
        }
    }
}
