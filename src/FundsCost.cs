/*
 * Event cost that spends a fixed amount of funds and is affordable while current funds are at
 * least that amount.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class FundsCost : AcademiaEventCost
	{
		public NamedInt amount { get; set; }

		/// <summary>
		/// Funds exactly equal to the amount count as affordable, which leaves zero after paying.
		/// </summary>
		public override bool CanAfford => GameQueries.GET_FUNDS.Execute() >= amount.Value;

		public override string Text => "-$" + TextUtils.AsCommaSeparated(amount.Value);

		public FundsCost()
			: base("Funds", EventThemes.FUNDS_TEXT_COLOR)
		{
		}

		public override void Pay()
		{
			GameSignals.USE_FUNDS.Dispatch(new FundParameters(amount.Value, "Events/EventCost"));
		}
	}
}
