/*
 * Drives every court's basketball game handler: each frame ticks all of them, any schedule change
 * stops all games, and a removed handler recycles its ball.
 */
using Common.Signal;


namespace Game
{
    public class BasketballGameHandlerManager : ZoneComponentManager<BasketballGameHandler>
    {
        protected override void Awake()
        {
            base.Awake();
            // Removed again in OnDestroy, so the listener does not outlive this manager.
            GameSignals.SCHEDULE_CHANGED.AddListener(OnScheduleChanged);
        }

        protected override void OnDestroy()
        {
            GameSignals.SCHEDULE_CHANGED.RemoveListener(OnScheduleChanged);
            base.OnDestroy();
        }

        private void OnScheduleChanged(ScheduleChanged parameter)
        {
            // Every handler is stopped, whatever the change was.
            foreach (BasketballGameHandler handler in Components)
            {
                handler.StopGame();
            }
        }


        private void Update()
        {
            foreach (BasketballGameHandler handler in Components)
            {
                handler.Update();
            }
        }

        protected override void OnComponentRemoved(BasketballGameHandler component)
        {
            component.Recycle();
        }
    }
}
