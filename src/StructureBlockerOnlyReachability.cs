using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// Only walls stop a step: objects are walked around by the staff, or over by the line.
    /// </summary>
    public class StructureBlockerOnlyReachability : Reachability<Tile>
    {
        public static readonly StructureBlockerOnlyReachability Instance = new StructureBlockerOnlyReachability();

        public bool IsReachable(Tile from, Tile to)
        {
            return !to.Contains(TileLayers.STRUCTURES);
        }
    }
}
