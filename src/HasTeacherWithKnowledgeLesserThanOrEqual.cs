/*
 * Teacher requirement met when any teacher in the subject's department has at most the configured
 * points, so 30 against 40 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Teacher")]
  public class HasTeacherWithKnowledgeLesserThanOrEqual : HasTeacherWithKnowledgeComparison
  {
    public HasTeacherWithKnowledgeLesserThanOrEqual() : base("Events/Requirement.HasTeacherWithKnowledgeLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int teacherPoints, int compareValue)
    {
      return teacherPoints <= compareValue;
    }
  }
}
