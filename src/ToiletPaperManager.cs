namespace Game
{
    /// <summary>
    /// Gives each toilet zone (zoneType, set by the scene) its paper and saves their qualities.
    /// </summary>
    public class ToiletPaperManager : ZoneComponentManager<ToiletPaper>
    {
    }
}
