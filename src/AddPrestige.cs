/*
 * Event effect that adds a fixed prestige amount by dispatching ADD_PRESTIGE. Its label is a plus
 * sign placed before the comma-separated amount.
 */
using Common;

namespace Game {
    [Group("Game.Prestige")]
    public class AddPrestige : AcademiaEventEffect {
        public NamedInt amount { get; set; }

        public AddPrestige() : base("Prestige", EventThemes.NORMAL_TEXT_COLOR)
        {
        }

        public override void Apply()
        {
            GameSignals.ADD_PRESTIGE.Dispatch(new DeltaPrestige(amount.Value));
        }

        public override string Text {
            get { return "+" + TextUtils.AsCommaSeparated(amount.Value); }
        }
    }
}
