/*
 * Time requirement met when the day supplied by DayComparison is at least the configured value, so
 * day 10 against 7 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsDayGreaterThanOrEqual : DayComparison
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.IsDayGreaterThanOrEqual.Unmet", 1);


    protected override bool IsMet(int day, int compareValue)
    {
      return day >= compareValue;
    }


    public override string UnmetText
    {
      get
      {
        // The message overwrites its single slot with the inherited ValueToCompare on every read.
        unmetText.SetParameter(0, ValueToCompare.ToString());
        return unmetText.ToString();
      }
    }
  }
}
