/*
 * Scenario goal met once the accumulated graduate count reaches the required number. The to-do
 * text shows the current count, re-queried on each read, and then the target.
 */
using Common;

namespace Game
{
	[Group("Game.Students")]
	public class GraduatedStudentCountReached : ScenarioGoal
	{
		public NamedInt studentCount { get; set; }

		private readonly LocalizedFormattedText todoText = new LocalizedFormattedText("Scenario/Goal.Todo.XGraduateStudents", 3);
		private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.XGraduateStudents", 2);

		public GraduatedStudentCountReached()
			: base("Graduate", "PositiveText")
		{
		}

		public override bool IsMet
		{
			// Inclusive: with a target of 100, the goal is met once the accumulated count is 100.
			get { return GameQueries.GET_ACCUMULATED_GRADUATES_COUNT.Execute() >= studentCount.Value; }
		}

		public override string TodoId
		{
			get { return "Scenario.GraduatedStudentCountReached"; }
		}

		public override string TodoText
		{
			get
			{
				todoText.SetParameter(0, GameQueries.GET_ACCUMULATED_GRADUATES_COUNT.Execute().ToString());
				todoText.SetParameter(1, studentCount.Value.ToString());
				return todoText.ToString();
			}
		}

		public override string SelectionText
		{
			get
			{
				// Parameter 0 is the number colour in hex, as in the other goals' selection texts.
				selectionText.SetParameter(0, NumberTextColorAsHex);
				selectionText.SetParameter(1, studentCount.Value.ToString());
				return selectionText.ToString();
			}
		}
	}
}
