using Common.Signal;

namespace Game
{
    /// <summary>
    /// Model that handles behaviors related to all chalkboards.
    /// </summary>
    public class ChalkboardManager : ObjectDataToClassMapper<Chalkboard>
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
        }

        /// <summary>
        /// Resets all chalkboard on start of day
        /// </summary>
        private void OnDayChanged(ISignalParameters parameters)
        {
            // Every chalkboard tracked by the mapper is reset at the start of each new day.
            foreach (Chalkboard chalkboard in Instances)
            {
                chalkboard.ResetView();
            }
        }
    }
}
