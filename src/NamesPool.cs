namespace Game
{
    /// <summary>A manager that PersistenceManager saves under its key; no file of the game gives it state yet.</summary>
    public class NamesPool : AcademiaComponent
    {
    }
}
