/*
 * Event cost that is always affordable and shows no text. Paying it force-places a configured
 * object at a configured tile position, facing down.
 */
using Common;
using Common.Math;
using Common.Signal;

namespace Game
{
	[Group("Game.Object")]
	public class AddObjectCost : AcademiaEventCost
	{
		public NamedString objectId { get; set; }

		public NamedInt xPosition { get; set; }

		public NamedInt yPosition { get; set; }

		/// <summary>
		/// One position instance reused by every Pay call and filled just before it is passed with
		/// the signal.
		/// </summary>
		private readonly IntVector2 minTilePosition = new IntVector2();

		public override bool CanAfford => true;

		public override string Text => string.Empty;

		public AddObjectCost()
			: base("Empty")
		{
		}

		public override void Pay()
		{
			Signal addObjectSignal = GameSignals.FORCE_ADD_OBJECT;
			// The signal object is shared, so parameters left over from an earlier dispatch are
			// cleared first.
			addObjectSignal.ClearParameters();
			TileItemStaticData tileItemStaticData = TileUtils.ResolveStaticData(objectId.Value);
			// The object id must resolve to static data before it can be placed.
			Assertion.AssertNotNull(tileItemStaticData);
			addObjectSignal.AddParameter("TileItemStaticData", tileItemStaticData);
			minTilePosition.Set(xPosition.Value, yPosition.Value);
			addObjectSignal.AddParameter("MinTilePosition", minTilePosition);
			addObjectSignal.AddParameter("Orientation", ObjectOrientation.DOWN);
			addObjectSignal.Dispatch();
		}
	}
}
