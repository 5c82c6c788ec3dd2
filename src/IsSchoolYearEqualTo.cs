/*
 * Time requirement met only when the current school year exactly equals the configured year.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsSchoolYearEqualTo : YearComparison
  {
    public IsSchoolYearEqualTo() : base("Events/Requirement.IsSchoolYearEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int year, int compareValue)
    {
      return year == compareValue;
    }
  }
}
