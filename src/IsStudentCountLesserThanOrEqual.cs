/*
 * Student requirement met when the student count from GET_STUDENT_COUNT is at most the configured
 * value, so 80 against 100 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Student")]
  public class IsStudentCountLesserThanOrEqual : StudentCountComparison
  {
    public IsStudentCountLesserThanOrEqual() : base("Events/Requirement.IsStudentCountLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int studentCount, int compareValue)
    {
      return studentCount <= compareValue;
    }
  }
}
