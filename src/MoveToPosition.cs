using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Walks the character to the world point in target (one that an earlier action gives, such
    /// as GetOvalTrackInstructorPosition).
    /// </summary>
    [Group("Game.Character")]
    public class MoveToPosition : WalkAction
    {
        [EditorHint("Selection")]
        public NamedVector3 target { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.MoveTo(target.Value);
            return GoapResult.INPROGRESS;
        }
    }
}
