/*
 * Time requirement met when the current school year is at most the configured year, so year 1
 * against 2 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsSchoolYearLesserThanOrEqual : YearComparison
  {
    public IsSchoolYearLesserThanOrEqual() : base("Events/Requirement.IsSchoolYearLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int year, int compareValue)
    {
      return year <= compareValue;
    }
  }
}
