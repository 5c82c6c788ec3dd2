using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// The student thinks the unhappy thought of the id in Thought (a satisfaction need's or a
    /// health damage cause's string id).
    /// </summary>
    [Group("Game.Satisfaction")]
    public class ShowThought : ComponentAction<Student>
    {
        [EditorHint("Selection")]
        public NamedString Thought { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.ThoughtBubbleHandler.Show(Thought.Value, false);
            return GoapResult.SUCCESS;
        }
    }
}
