/*
 * Event cost that fires a number of teachers from a named department and is affordable while the
 * department has at least that many teachers.
 */
using Common;

namespace Game
{
	[Group("Game.Teacher")]
	public class RemoveTeacherInDepartment : AcademiaEventCost
	{
		public NamedString department { get; set; }

		public NamedInt removeCount { get; set; }

		public override bool CanAfford => GameQueries.GET_DEPARTMENT_POPULATION.Execute(department.Value) >= removeCount.Value;

		/// <summary>
		/// The label is only the negative count, shown beside the teacher icon.
		/// </summary>
		public override string Text => "-" + removeCount.Value.ToString();

		public RemoveTeacherInDepartment()
			: base("Teacher")
		{
		}

		public override void Pay()
		{
			GameSignals.FIRE_TEACHER_IN_DEPARTMENT.Dispatch(new FireTeacherInDepartment(removeCount.Value, department.Value));
		}
	}
}
