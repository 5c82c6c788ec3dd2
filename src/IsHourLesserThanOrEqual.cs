/*
 * Time requirement met when the current hour is at most the configured hour, so 9 against 12
 * passes.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsHourLesserThanOrEqual : HourComparison
  {
    public IsHourLesserThanOrEqual() : base("Events/Requirement.IsHourLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int hour, int compareValue)
    {
      return hour <= compareValue;
    }
  }
}
