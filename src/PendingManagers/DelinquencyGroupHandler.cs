namespace Game
{
    /// <summary>Stands in, for PersistenceManager, for the first-commit src/DelinquencyGroupHandler.cs, which is out of the build; that file replaces this one when it comes in.</summary>
    public class DelinquencyGroupHandler : AcademiaComponent
    {
    }
}
