using GoapBrain;

namespace Game
{
    /// <summary>
    /// The walks of a character's actions: Start sets the character walking, the action goes on
    /// while it walks and succeeds once it stands, and a walk that its action no longer needs,
    /// such as one dropped for a new plan, stops.
    /// </summary>
    public abstract class WalkAction : ComponentAction<Character>
    {
        public override GoapResult Update(GoapAgent agent)
        {
            return CachedComponent.IsMoving ? GoapResult.INPROGRESS : GoapResult.SUCCESS;
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            CachedComponent.StopMoving();
        }
    }
}
