/*
 * Cost entry that adds prestige when paid; it is always affordable and labelled with the signed
 * amount.
 */
using Common;

namespace Game
{
	[Group("Game.Prestige")]
	public class PrestigeGainCost : AcademiaEventCost
	{
		public NamedInt amount { get; set; }

		public override bool CanAfford => true;

		public override string Text => TextUtils.AsSignedText(amount.Value);

		public PrestigeGainCost()
			: base("Prestige")
		{
		}

		public override void Pay()
		{
			GameSignals.ADD_PRESTIGE.Dispatch(new DeltaPrestige(amount.Value));
		}
	}
}
