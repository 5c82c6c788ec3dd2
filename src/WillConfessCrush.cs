using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Whether the student has made up its mind to confess its crush.
    /// </summary>
    [Group("Game.StudentRelationship")]
    public class WillConfessCrush : ComponentConditionResolver<Student>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            StudentRelationshipActorComponent actor = CachedComponent.StudentRelationshipActor;
            return actor.WillConfess && actor.Role == StudentRelationshipRole.CRUSH && actor.HasOtherParty;
        }
    }
}
