using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// A goal is a tile with nothing on it that blocks walking (a wall or an object).
    /// </summary>
    public class UnblockedTileIdentifier : GoalIdentifier<Tile>
    {
        public static readonly UnblockedTileIdentifier Instance = new UnblockedTileIdentifier();

        public bool IsGoal(Tile position)
        {
            return !position.HasPhysicalBlocker;
        }
    }
}
