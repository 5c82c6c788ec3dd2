/*
 * Event effect that adds a fixed amount of funds when applied and shows it as a "+$" label with
 * comma separators.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class AddFunds : AcademiaEventEffect
	{
		public NamedInt amount { get; set; }

		public override string Text => "+$" + TextUtils.AsCommaSeparated(amount.Value);

		public AddFunds()
			: base("Funds", EventThemes.FUNDS_TEXT_COLOR)
		{
		}

		public override void Apply()
		{
			// Tags the fund change with the event-effect source key.
			GameSignals.ADD_FUNDS.Dispatch(new FundParameters(amount.Value, "Events/EventEffect"));
		}
	}
}
