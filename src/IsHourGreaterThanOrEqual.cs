/*
 * Time requirement met when the current hour is at least the configured hour, so 14 against 12
 * passes.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsHourGreaterThanOrEqual : HourComparison
  {
    public IsHourGreaterThanOrEqual() : base("Events/Requirement.IsHourGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int hour, int compareValue)
    {
      return hour >= compareValue;
    }
  }
}
