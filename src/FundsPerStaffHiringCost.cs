/*
 * Event cost priced at one scaled yearly salary per staff member to hire, and checked against
 * current funds.
 */
using Common;
using UnityEngine;

namespace Game
{
	[Group("Game.Funds")]
	public class FundsPerStaffHiringCost : AcademiaEventCost
	{
		private StaffType staffType;

		public NamedString staffTypeId { get; set; }

		public NamedInt hireCount { get; set; }

		/// <summary>
		/// Resolved from the id on first use, then cached.
		/// </summary>
		private StaffType StaffType => staffType ?? (staffType = StaffType.ConvertFromId(staffTypeId.Value));

		/// <summary>
		/// For example, a scaled salary of 12000 and 3 hires give 36000; this value feeds both the
		/// affordability check and the label.
		/// </summary>
		private int CostToHireAll => StaffType.ScaledYearlySalary * hireCount.Value;

		public override bool CanAfford => GameQueries.GET_FUNDS.Execute() >= CostToHireAll;

		public override string Text => "-$" + TextUtils.AsCommaSeparated(CostToHireAll);

		public FundsPerStaffHiringCost()
			: base("Funds", EventThemes.FUNDS_TEXT_COLOR)
		{
		}

		public override void Pay()
		{
		}
	}
}
