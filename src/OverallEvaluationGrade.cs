/*
 * Scenario goal met when the school's overall grade points reach the lower bound of a target
 * grade. The target grade is a name string. One query maps it to that grade's minimum point value,
 * and another returns the current points. Both queries run on every IsMet read.
 */
using Common;
using Common.Signal;

namespace Game
{
    [Group("Game.Evaluation")]
    public class OverallEvaluationGrade : ScenarioGoal
    {
        public NamedString targetGrade { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.XOverallEvaluation", 1);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.XOverallEvaluation", 2);

        public OverallEvaluationGrade() : base("Evaluation", "PositiveText")
        {
        }

        public override bool IsMet
        {
            get
            {
                var overallGradePoints = GameQueries.GET_OVERALL_GRADE_POINTS.Execute();
                var minimumGradePoints = GameQueries.GET_OVERALL_GRADE_MIN_RANGE.Execute(targetGrade.Value);
                // Only the minimum is checked and no upper bound applies, so points above the
                // target grade's range still meet the goal.
                return overallGradePoints >= minimumGradePoints;
            }
        }

        public override string TodoId => "Scenario.OverallEvaluationGrade";


        public override string TodoText
        {
            get
            {
                // The grade name is inserted exactly as configured, without passing through
                // LocalizationCenter.
                todoText.SetParameter(0, targetGrade.Value);
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, targetGrade.Value);
                return selectionText.ToString();
            }
        }
    }
}
