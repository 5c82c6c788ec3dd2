/*
 * Grade requirement met when the graduate pedigree letter grade matches the configured grade
 * string.
 */
using Common;

namespace Game
{
  [Group("Game.Grade")]
  public class IsGraduatePedigreeGradeEqualTo : LetterGradeRequirement
  {
    public IsGraduatePedigreeGradeEqualTo() : base(GameQueries.GET_GRADUATE_PEDIGREE_LETTER_GRADE, "Events/Requirement.IsGraduatePedigreeGradeEqualTo.Unmet")
    {
    }
  }
}
