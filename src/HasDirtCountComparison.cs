/*
 * Base for requirements that compare the current dirt count against valueToCompare. The count is
 * read through GET_DIRT_COUNT on every IsMet call, and subclasses supply only the comparison and
 * the localization term.
 */
using Common;

namespace Game
{
  [Group("Game.Dirt")]
  public abstract class HasDirtCountComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;

    protected abstract bool IsMet(int dirtCount, int compareValue);


    public NamedInt valueToCompare { get; set; }


    protected HasDirtCountComparison(string unmetTextTermId)
    {
      // One formatting slot, filled with the threshold when UnmetText is read.
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      int dirtCount = GameQueries.GET_DIRT_COUNT.Execute();
      return IsMet(dirtCount, valueToCompare.Value);
    }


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
