/*
 * Base for fund-adding effects whose payout is a per-unit amount multiplied by a count that each
 * subclass supplies through Multiplier.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public abstract class AddMultipliedFunds : AcademiaEventEffect
	{
		public NamedInt fundsAmount { get; set; }

		protected abstract int Multiplier { get; }

		public override string Text
		{
			get
			{
				// Computed on every read; for example, a Multiplier of 3 and a fundsAmount of 500
				// give 1500.
				int amount = Multiplier * fundsAmount.Value;
				return "+$" + TextUtils.AsCommaSeparated(amount);
			}
		}

		protected AddMultipliedFunds()
			: base("Funds", EventThemes.FUNDS_TEXT_COLOR)
		{
		}

		public override void Apply()
		{
			// The per-unit amount must be positive, and Multiplier is queried again here, so the
			// paid sum can differ from the label if the count has changed.
			Assertion.Assert(fundsAmount.Value > 0);
			int amount = Multiplier * fundsAmount.Value;
			GameSignals.ADD_FUNDS.Dispatch(new FundParameters(amount, "Events/EventEffect"));
		}
	}
}
