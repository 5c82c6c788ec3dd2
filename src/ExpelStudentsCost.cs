/*
 * Event cost that expels a set number of random students and is affordable only while at least
 * that many students exist.
 */
using Common;

namespace Game
{
	[Group("Game.Student")]
	public class ExpelStudentsCost : AcademiaEventCost
	{
		public NamedInt studentCount { get; set; }

		/// <summary>
		/// Argument array reused for the expulsion notification.
		/// </summary>
		private readonly object[] textParameters = new object[1];

		private readonly LocalizedFormattedText text = new LocalizedFormattedText("Events/Cost.ExpelStudents", 1);

		public override bool CanAfford => GameQueries.GET_STUDENT_COUNT.Execute() >= studentCount.Value;

		public override string Text
		{
			get
			{
				text.SetParameter(0, studentCount.Value.ToString());
				return text.ToString();
			}
		}

		public ExpelStudentsCost()
			: base("Student")
		{
		}

		public override void Pay()
		{
			GameSignals.EXPEL_RANDOM_NUMBER_OF_STUDENTS.Dispatch(new StudentLeaveParameter(studentCount.Value, false));
			textParameters[0] = studentCount.Value.ToString();
			// After the expulsion is dispatched, posts a notification whose single parameter is
			// the expelled count.
			NotificationManager.AddNotification("XStudentsExpelled", textParameters);
		}
	}
}
