/*
 * Grade requirement met when the delinquency letter grade matches the configured grade string.
 */
using Common;

namespace Game
{
  [Group("Game.Grade")]
  public class IsDelinquencyGradeEqualTo : LetterGradeRequirement
  {
    public IsDelinquencyGradeEqualTo() : base(GameQueries.GET_DELINQUENCY_LETTER_GRADE, "Events/Requirement.IsDelinquencyGradeEqualTo.Unmet")
    {
    }
  }
}
