namespace ShadowStar.AStar
{
    /// <summary>
    /// Estimates the cost of the way between two nodes; it must not overestimate it.
    /// </summary>
    public interface HeuristicCostCalculator<in T>
    {
        float ComputeCost(T start, T goal);
    }
}
