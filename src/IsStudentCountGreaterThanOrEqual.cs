/*
 * Student requirement met when the student count from GET_STUDENT_COUNT is at least the configured
 * value, so 120 against 100 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Student")]
  public class IsStudentCountGreaterThanOrEqual : StudentCountComparison
  {
    public IsStudentCountGreaterThanOrEqual() : base("Events/Requirement.IsStudentCountGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int studentCount, int compareValue)
    {
      return studentCount >= compareValue;
    }
  }
}
