using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// A character may step onto any tile without a physical blocker (a built wall or object).
    /// </summary>
    public class StandardReachability : Reachability<Tile>
    {
        public static readonly StandardReachability Instance = new StandardReachability();

        public bool IsReachable(Tile from, Tile to)
        {
            return to != null && !to.HasPhysicalBlocker;
        }
    }
}
