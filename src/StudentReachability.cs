using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// Where a student walks: over tiles without a wall or an object, and not into a zone for the
    /// staff only.
    /// </summary>
    public class StudentReachability : Reachability<Tile>
    {
        public static readonly StudentReachability Instance = new StudentReachability();

        public bool IsReachable(Tile from, Tile to)
        {
            return !to.HasPhysicalBlocker && (to.Zone == null || !to.Zone.StaffOnly);
        }
    }
}
