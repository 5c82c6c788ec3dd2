using Common.Signal;

namespace Game
{
    /// <summary>
    /// Focuses a delinquency notification: it opens the delinquency group panel, then selects the
    /// delinquency type that the given signal picks.
    /// </summary>
    public class OpenDelinquencyGroupFocusResolver : INotificationFocusResolver
    {
        private readonly Signal selectSignal;

        public OpenDelinquencyGroupFocusResolver(Signal selectSignal)
        {
            this.selectSignal = selectSignal;
        }

        public void Focus()
        {
            GameSignals.OPEN_DELINQUENCY_GROUP.Dispatch();
            selectSignal.Dispatch();
        }
    }
}
