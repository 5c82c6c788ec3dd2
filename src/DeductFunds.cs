/*
 * Event effect that spends a fixed amount of funds by dispatching USE_FUNDS tagged
 * "Events/EventEffect". Its label is a minus dollar sign placed before the comma-separated amount.
 */
using Common;

namespace Game {
    [Group("Game.Funds")]
    public class DeductFunds : AcademiaEventEffect {
        public NamedInt amount { get; set; }

        public DeductFunds() : base("Funds", EventThemes.FUNDS_TEXT_COLOR)
        {
        }

        public override void Apply()
        {
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(amount.Value, "Events/EventEffect"));
        }

        public override string Text {
            get { return "-$" + TextUtils.AsCommaSeparated(amount.Value); }
        }
    }
}
