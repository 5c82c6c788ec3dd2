namespace Game
{
    /// <summary>
    /// Held where the save names it; nothing in the build calls it yet.
    /// </summary>
    public class PlateCounterManager : AcademiaComponent
    {
    }
}
