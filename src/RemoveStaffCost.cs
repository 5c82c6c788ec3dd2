/*
 * Event cost that removes a number of random staff of one type. It is affordable while at least
 * that many exist and is labelled with the negative count and the type name.
 */
using Common;
using UnityEngine;

namespace Game
{
	[Group("Game.Staff")]
	public class RemoveStaffCost : AcademiaEventCost
	{
		private StaffType staffType;

		public NamedString staffTypeId { get; set; }

		public NamedInt removeCount { get; set; }

		public override bool CanAfford => StaffType.Count >= removeCount.Value;

		public override string Text => (-removeCount.Value).ToString() + " " + StaffType.LocalizedTypeName;

		public override string Icon => staffTypeId.Value;

		/// <summary>
		/// Resolved from the id on first use, then cached.
		/// </summary>
		private StaffType StaffType
		{
			get
			{
				if (staffType == null)
				{
					staffType = StaffType.ConvertFromId(staffTypeId.Value);
				}
				return staffType;
			}
		}

		public RemoveStaffCost()
			: base(null)
		{
		}

		public override void Pay()
		{
			// Asserts that the type has a remove signal and reports the id if not; the
			// null-conditional call then skips the dispatch when the signal is missing.
			Assertion.AssertNotNull(StaffType.RemoveRandomSignal, staffTypeId.Value);
			StaffType.RemoveRandomSignal?.Dispatch(removeCount.Value);
		}
	}
}
