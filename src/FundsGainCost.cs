/*
 * Cost entry that adds funds when paid instead of spending them; it is always affordable and
 * labelled with "+$".
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class FundsGainCost : AcademiaEventCost
	{
		public NamedInt amount { get; set; }

		public override bool CanAfford => true;

		public override string Text => "+$" + TextUtils.AsCommaSeparated(amount.Value);

		public FundsGainCost()
			: base("Funds", EventThemes.FUNDS_TEXT_COLOR)
		{
		}

		public override void Pay()
		{
			// Tagged with the event-cost source key rather than the effect key.
			GameSignals.ADD_FUNDS.Dispatch(new FundParameters(amount.Value, "Events/EventCost"));
		}
	}
}
