/*
 * Event effect that removes a fixed prestige amount by dispatching SUBTRACT_PRESTIGE with the
 * amount still positive. Its label is a minus sign placed before the comma-separated amount.
 */
using Common;

namespace Game {
    [Group("Game.Prestige")]
    public class DeductPrestige : AcademiaEventEffect {
        public NamedInt amount { get; set; }

        public DeductPrestige() : base("Prestige", EventThemes.NORMAL_TEXT_COLOR)
        {
        }

        public override void Apply()
        {
            GameSignals.SUBTRACT_PRESTIGE.Dispatch(new DeltaPrestige(amount.Value));
        }

        public override string Text {
            get { return "-" + TextUtils.AsCommaSeparated(amount.Value); }
        }
    }
}
