/*
 * Teacher requirement met when any teacher in the subject's department has exactly the configured
 * points, for example 40 against 40.
 */
using Common;

namespace Game
{
  [Group("Game.Teacher")]
  public class HasTeacherWithKnowledgeEqualTo : HasTeacherWithKnowledgeComparison
  {
    public HasTeacherWithKnowledgeEqualTo() : base("Events/Requirement.HasTeacherWithKnowledgeEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int teacherPoints, int compareValue)
    {
      return teacherPoints == compareValue;
    }
  }
}
