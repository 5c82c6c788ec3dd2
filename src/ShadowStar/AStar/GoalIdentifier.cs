namespace ShadowStar.AStar
{
    /// <summary>
    /// Tells whether a node ends a search.
    /// </summary>
    public interface GoalIdentifier<in T>
    {
        bool IsGoal(T position);
    }
}
