/*
 * Always-affordable cost that lowers the chance of gang member visits by setting a multiplier.
 */
using Common;

namespace Game
{
	[Group("Game.Goons")]
	public class ReduceGoonsVisitChanceCost : AcademiaEventCost
	{
		public NamedFloat amount { get; set; }

		public override bool CanAfford => true;

		public override string Text => TextUtils.ToSignedPercentText(-amount.Value);

		public ReduceGoonsVisitChanceCost()
			: base("Goon")
		{
		}

		public override void Pay()
		{
			// The amount is the fraction to remove, so 0.25 sets the multiplier to 0.75.
			float value = 1f - amount.Value;
			GameSignals.SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER.Dispatch(value);
		}
	}
}
