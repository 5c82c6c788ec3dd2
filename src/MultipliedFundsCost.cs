/*
 * Base for fund costs equal to a per-unit amount times a count that each subclass supplies; the
 * same total drives the affordability check, the "-$" label and the payment.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public abstract class MultipliedFundsCost : AcademiaEventCost
	{
		public NamedInt fundsAmount { get; set; }

		protected abstract int Multiplier { get; }

		/// <summary>
		/// Recomputed on every read, so CanAfford, Text and Pay each query the count again; for
		/// example, 4 students at 250 give 1000.
		/// </summary>
		private int TotalFunds
		{
			get
			{
				Assertion.Assert(fundsAmount.Value > 0);
				return Multiplier * fundsAmount.Value;
			}
		}

		public override bool CanAfford => GameQueries.GET_FUNDS.Execute() >= TotalFunds;

		public override string Text => "-$" + TextUtils.AsCommaSeparated(TotalFunds);

		protected MultipliedFundsCost()
			: base("Funds", EventThemes.FUNDS_TEXT_COLOR)
		{
		}

		public override void Pay()
		{
			GameSignals.USE_FUNDS.Dispatch(new FundParameters(TotalFunds, "Events/EventCost"));
		}
	}
}
