/*
 * Time requirement met only when the current hour exactly equals the configured hour.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsHourEqualTo : HourComparison
  {
    public IsHourEqualTo() : base("Events/Requirement.IsHourEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int hour, int compareValue)
    {
      return hour == compareValue;
    }
  }
}
