namespace ShadowStar.AStar
{
    /// <summary>
    /// Tells whether a search may step from a node to its neighbour.
    /// </summary>
    public interface Reachability<in T>
    {
        bool IsReachable(T from, T to);
    }
}
