/*
 * Event cost that removes a number of random staff of one type. It is affordable while at least
 * that many exist and uses the staff type id as its icon.
 */
using Common;
using UnityEngine;

namespace Game
{
	[Group("Game.Staff")]
	public class StaffCost : AcademiaEventCost
	{
		private StaffType staffType;

		public NamedString staffTypeId { get; set; }

		public NamedInt removeCount { get; set; }

		public override bool CanAfford => StaffType.Count >= removeCount.Value;

		public override string Text => $"{-removeCount.Value} {StaffType.LocalizedTypeName}";

		/// <summary>
		/// Resolved from the id on first use, then cached.
		/// </summary>
		private StaffType StaffType => staffType ?? (staffType = StaffType.ConvertFromId(staffTypeId.Value));

		public override string Icon => staffTypeId.Value;

		public StaffCost()
			: base(null)
		{
		}

		public override void Pay()
		{
			StaffType staffType = StaffType;
			Assertion.AssertNotNull(staffType.RemoveRandomSignal, staffTypeId.Value);
			// Unlike RemoveStaffCost, this dispatches without a null-conditional, so it depends on
			// the asserted signal being present.
			staffType.RemoveRandomSignal.Dispatch(removeCount.Value);
		}
	}
}
