namespace Game
{
    /// <summary>Stands in, for PersistenceManager, for the first-commit src/ClinicReportHandler.cs, which is out of the build; that file replaces this one when it comes in.</summary>
    public class ClinicReportHandler : AcademiaComponent
    {
    }
}
