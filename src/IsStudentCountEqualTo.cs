/*
 * Student requirement met only when the student count from GET_STUDENT_COUNT exactly equals the
 * configured value.
 */
using Common;

namespace Game
{
  [Group("Game.Student")]
  public class IsStudentCountEqualTo : StudentCountComparison
  {
    public IsStudentCountEqualTo() : base("Events/Requirement.IsStudentCountEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int studentCount, int compareValue)
    {
      return studentCount == compareValue;
    }
  }
}
