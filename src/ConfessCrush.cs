using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// The student confesses its crush: unless the other is in a couple already, by the
    /// ConfessionAcceptedChance game variable the two become a couple; otherwise it is heartbroken.
    /// </summary>
    [Group("Game.StudentRelationship")]
    public class ConfessCrush : ComponentAction<Student>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            StudentRelationshipActorComponent actor = CachedComponent.StudentRelationshipActor;
            if (!actor.HasOtherParty)
            {
                return GoapResult.Failed;
            }
            actor.WillConfess = false;
            StudentRelationshipActorComponent other = actor.OtherParty;
            if (other.Role != StudentRelationshipRole.COUPLE && Comparison.TolerantLesserThanOrEquals(UnityEngine.Random.Range(0f, 1f), StudentRelationshipData.CONFESSION_ACCEPTED_CHANCE.Value))
            {
                StudentRelationshipActorComponent.SetRelationship(actor, other);
            }
            else
            {
                actor.MarkAsHeartBroken();
            }
            return GoapResult.SUCCESS;
        }
    }
}
