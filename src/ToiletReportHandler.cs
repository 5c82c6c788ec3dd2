namespace Game
{
    /// <summary>Saved by PersistenceManager under its key; its owner area writes its state.</summary>
    public class ToiletReportHandler : AcademiaComponent
    {
    }
}
