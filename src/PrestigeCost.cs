/*
 * Event cost that subtracts a fixed amount of prestige and is affordable while current prestige is
 * at least that amount.
 */
using Common;

namespace Game
{
	[Group("Game.Prestige")]
	public class PrestigeCost : AcademiaEventCost
	{
		public NamedInt amount { get; set; }

		public override bool CanAfford => GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute() >= amount.Value;

		public override string Text
		{
			get
			{
				Assertion.Assert(amount.Value >= 0);
				// The non-negative amount is negated so the label shows a loss; for example, 20 is
				// shown as a signed -20.
				return TextUtils.AsSignedText(-amount.Value);
			}
		}

		public PrestigeCost()
			: base("Prestige")
		{
		}

		public override void Pay()
		{
			GameSignals.SUBTRACT_PRESTIGE.Dispatch(new DeltaPrestige(amount.Value));
		}
	}
}
