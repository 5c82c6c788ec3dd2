/*
 * Base for requirements that read the current school year from GET_YEAR on every IsMet call. That
 * year and valueToCompare go to the subclass comparison.
 */
using Common;

namespace Game
{
  [Group("Game.Time")]
  public abstract class YearComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedInt valueToCompare { get; set; }


    protected YearComparison(string unmetTextTermId)
    {
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      int year = GameQueries.GET_YEAR.Execute();
      return IsMet(year, valueToCompare.Value);
    }

    
    protected abstract bool IsMet(int year, int compareValue);    


    public override string UnmetText
    {
      get
      {
        // The message shows the configured year, not the current one, in its single slot.
        unmetText.SetParameter(0, valueToCompare.Value.ToString());
        return unmetText.ToString();
      }
    }
  }
}
