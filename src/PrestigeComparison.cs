/*
 * Base for requirements that read the current prestige from GET_CURRENT_PRESTIGE_VALUE on every
 * IsMet call. That value and valueToCompare go to the subclass comparison.
 */
using Common;

namespace Game
{
  [Group("Game.Prestige")]
  public abstract class PrestigeComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedInt valueToCompare { get; set; }


    protected PrestigeComparison(string unmetTextTermId)
    {
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      int prestige = GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute();
      return IsMet(prestige, valueToCompare.Value);
    }
    
    
    protected abstract bool IsMet(int prestige, int compareValue);


    public override string UnmetText
    {
      get
      {
        // Unlike the other comparisons, this threshold is formatted through AsCommaSeparated
        // rather than plain ToString.
        unmetText.SetParameter(0, valueToCompare.Value.AsCommaSeparated());
        return unmetText.ToString();
      }
    }
  }
}
