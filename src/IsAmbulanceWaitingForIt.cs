using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// True while the character is sick and the ambulance that it was sent to is parked and has not
    /// taken it yet (one that got well meanwhile is dropped from the ambulance's list).
    /// </summary>
    [Group("Game.Health")]
    public class IsAmbulanceWaitingForIt : ComponentConditionResolver<Health>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.IsSick && CachedComponent.IsSentToAmbulance && !CachedComponent.StayAtHomeAfterAmbulance && GameQueries.IS_AMBULANCE_PARKED.Execute();
        }
    }
}
