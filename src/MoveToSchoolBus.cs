/*
 * Moves toward the school bus only while the stop still matters. It succeeds at once when the
 * rider has no preferred stop, or when the bus has already passed that stop's x. The rider is
 * fetched on the first update.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.SchoolBus")]
	public class MoveToSchoolBus : MoveToTile
	{
		private SchoolBusRider schoolBusRider;
		public override GoapResult Update(GoapAgent agent)
		{
			if (schoolBusRider == null)
			{
				schoolBusRider = CachedComponent.GetComponent<SchoolBusRider>();
			}
			if (!schoolBusRider.HasPreferredBusStop)
			{
				return GoapResult.SUCCESS;
			}
			if (!GameQueries.SCHOOL_BUS_HAS_PASSED.Execute(schoolBusRider.PreferredZoneCenter.x))
			{
				return base.Update(agent);
			}
			return GoapResult.SUCCESS;
		}
	}
}
