using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Whether the character's schedule has it at a meal (lunch) now.
    /// </summary>
    [Group("Game.Schedule")]
    public class IsMealTime : ComponentConditionResolver<Schedule>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.IsCurrentScheduleMealTime();
        }
    }
}
