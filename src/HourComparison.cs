/*
 * Base for time requirements that read the current hour from GET_HOUR on each IsMet call. That
 * hour and valueToCompare go to the subclass comparison, and the unmet text shows the threshold
 * hour in its single slot.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public abstract class HourComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedInt valueToCompare { get; set; }


    protected HourComparison(string unmetTextTermId)
    {
      // The single slot is filled with the configured hour each time UnmetText is read.
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      int hour = GameQueries.GET_HOUR.Execute();
      return IsMet(hour, valueToCompare.Value);
    }

    protected abstract bool IsMet(int hour, int compareValue);


    public override string UnmetText
    {
      get
      {
        unmetText.SetParameter(0, valueToCompare.Value.ToString());
        return unmetText.ToString();
      }
    }
  }
}
