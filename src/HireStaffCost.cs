/*
 * Event cost that hires a number of staff of one type; it is always affordable, uses the staff
 * type id as its icon, and is labelled "+count type name".
 */
using Common;
using Common.Signal;

namespace Game
{
	[Group("Game.Staff")]
	public class HireStaffCost : AcademiaEventCost
	{
		private StaffType staffType;

		public NamedString staffTypeId { get; set; }

		public NamedInt hireCount { get; set; }

		public override bool CanAfford => true;

		public override string Text => string.Format("+{0} {1}", hireCount.Value, StaffType.LocalizedTypeName);

		public override string Icon => staffTypeId.Value;

		/// <summary>
		/// Resolved from the id on first use, then cached.
		/// </summary>
		private StaffType StaffType => staffType ?? (staffType = StaffType.ConvertFromId(staffTypeId.Value));

		public HireStaffCost()
			: base(null)
		{
		}

		public override void Pay()
		{
			Signal hireSignal = StaffType.HireSignal;
			for (int i = 0; i < hireCount.Value; i++)
			{
				// Dispatches the type's hire signal once per hire, clearing its parameters each
				// time; a count of zero or less hires nobody.
				hireSignal.ClearParameters();
				hireSignal.Dispatch();
			}
		}
	}
}
