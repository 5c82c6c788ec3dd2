namespace Game
{
    /// <summary>
    /// Focuses a notification about students without a classroom: it opens the classroom report,
    /// which lists them by year level.
    /// </summary>
    public class UnassignedFocusResolver : INotificationFocusResolver
    {
        public static readonly UnassignedFocusResolver INSTANCE = new UnassignedFocusResolver();

        public void Focus()
        {
            GameSignals.OPEN_CLASSROOM_REPORT.Dispatch();
        }
    }
}
