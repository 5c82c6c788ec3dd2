/*
 * Registers the agent's basketball player with the game handler of the court in its current
 * schedule entry, failing when the entry has no court zone.
 */
using Common;
using GoapBrain;


namespace Game.Basketball
{
    [Group("Game.Basketball")]
    public class RegisterToPlayBasketball : ComponentAction<BasketballPlayer>
    {
        /// <summary>
        /// Looked up on the first Start and reused afterwards.
        /// </summary>
        private Schedule schedule;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (schedule == null)
            {
                schedule = agent.GetRequiredComponent<Schedule>();
            }

            ScheduleEntry current = schedule.ResolveCurrentSchedule();
            if (current?.SpecialZone == null)
            {
                return GoapResult.Failed;
            }

            if (!current.SpecialZone.Type.EqualsFast(ZoneType.COURT.Id))
            {
                return GoapResult.Failed;
            }

            BasketballGameHandler adapter = current.SpecialZone.GetComponent<BasketballGameHandler>();
            // The handler ignores a player already registered, so repeating this step adds no
            // duplicate.
            adapter.Register(CachedComponent);
            return GoapResult.SUCCESS;
        }
    }
}
