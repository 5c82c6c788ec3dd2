namespace Game
{
    /// <summary>
    /// Follows a load that PersistenceManager runs (the PROCESS_LOAD's "Processor"): each manager's
    /// step with the progress so far, a failure, and the end.
    /// </summary>
    public interface LoadingProcessor
    {
        void OnLoadStep(AcademiaComponent loader, float progress, string managerId);

        void OnLoadError();

        void Finish();
    }
}
