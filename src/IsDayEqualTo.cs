/*
 * Time requirement met only when the day supplied by DayComparison equals the configured value.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public class IsDayEqualTo : DayComparison
  {
    private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.IsDayEqualTo.Unmet", 1);


    protected override bool IsMet(int day, int compareValue)
    {
      return day == compareValue;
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
