/*
 * A GOAP condition that is true only when the student has another party in a relationship and
 * neither of them is blocked. A party is blocked by a class schedule, a need at danger level,
 * being in the clinic, being sent to the ambulance or staying home after the ambulance. The checks
 * run in that order, and the first one that fails returns false.
 */
using GoapBrain;

namespace Game
{
    [Common.Group("Game.StudentRelationship")]
    public class CanPerformRelationshipActions : ComponentConditionResolver<Student>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            // The return value of the base call is ignored. It runs before CachedComponent is read
            // below.
            base.Resolve(agent);

            StudentRelationshipActorComponent actor = CachedComponent.StudentRelationshipActor;
            if (!actor.HasOtherParty)
            {
                return false;
            }

            // Every check below tests both parties. Either side failing blocks the action for the
            // pair.
            StudentRelationshipActorComponent otherParty = actor.OtherParty;

            // Activities that cause inaction of actor or otherParty.
            if (CachedComponent.Schedule.IsCurrentScheduleRequiresClass()
                || otherParty.Schedule.IsCurrentScheduleRequiresClass())
            {
                return false;
            }

            if (actor.HasNeedInDangerLevel || otherParty.HasNeedInDangerLevel)
            {
                return false;
            }

            Health actorHealth = actor.Health;
            Health otherPartyHealth = otherParty.Health;

            if (actorHealth.IsInClinic || otherPartyHealth.IsInClinic)
            {
                return false;
            }

            if (actorHealth.IsSentToAmbulance || otherPartyHealth.IsSentToAmbulance)
            {
                return false;
            }

            if (actorHealth.StayAtHomeAfterAmbulance || otherPartyHealth.StayAtHomeAfterAmbulance)
            {
                return false;
            }

            return true;
        }
    }
}
