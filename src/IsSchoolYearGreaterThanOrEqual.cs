/*
 * Time requirement met when the current school year is at least the configured year, so year 3
 * against 2 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsSchoolYearGreaterThanOrEqual : YearComparison
  {
    public IsSchoolYearGreaterThanOrEqual() : base("Events/Requirement.IsSchoolYearGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int year, int compareValue)
    {
      return year >= compareValue;
    }
  }
}
