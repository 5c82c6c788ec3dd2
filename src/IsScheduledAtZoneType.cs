using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Whether the character's current schedule entry is held in a zone of the type (a PE period
    /// at an oval track or a pool, say).
    /// </summary>
    [Group("Game.Schedule")]
    public class IsScheduledAtZoneType : ComponentConditionResolver<Schedule>
    {
        public NamedString zoneType { get; set; }

        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            ScheduleEntry entry = CachedComponent.ResolveCurrentSchedule();
            return entry?.SpecialZone != null && entry.SpecialZone.Type == zoneType.Value;
        }
    }
}
