/*
 * Grade requirement met when the cleanliness letter grade matches the configured grade string.
 */
using Common;

namespace Game
{
  [Group("Game.Grade")]
  public class IsCleanlinessGradeEqualTo : LetterGradeRequirement
  {
    public IsCleanlinessGradeEqualTo() : base(GameQueries.GET_CLEANLINESS_LETTER_GRADE, "Events/Requirement.IsCleanlinessGradeEqualTo.Unmet")
    {
    }
  }
}
