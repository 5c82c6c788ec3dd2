/*
 * Grade requirement met when the passing-rate letter grade matches the configured grade string.
 */
using Common;

namespace Game
{
  [Group("Game.Grade")]
  public class IsPassingRateGradeEqualTo : LetterGradeRequirement
  {
    public IsPassingRateGradeEqualTo() : base(GameQueries.GET_PASSING_RATE_LETTER_GRADE, "Events/Requirement.IsPassingRateGradeEqualTo.Unmet")
    {
    }
  }
}
