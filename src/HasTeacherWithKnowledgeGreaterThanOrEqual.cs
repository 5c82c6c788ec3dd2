/*
 * Teacher requirement met when any teacher in the subject's department has at least the configured
 * points, so 50 against 40 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Teacher")]
  public class HasTeacherWithKnowledgeGreaterThanOrEqual : HasTeacherWithKnowledgeComparison
  {
    public HasTeacherWithKnowledgeGreaterThanOrEqual() : base("Events/Requirement.HasTeacherWithKnowledgeGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int teacherPoints, int compareValue)
    {
      return teacherPoints >= compareValue;
    }
  }
}
