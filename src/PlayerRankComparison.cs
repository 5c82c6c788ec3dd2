/*
 * Base for rank requirements that read the player school rank from GET_PLAYER_SCHOOL_RANK on every
 * IsMet call. That rank and valueToCompare go to the subclass comparison.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public abstract class PlayerRankComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedInt valueToCompare { get; set; }


    protected PlayerRankComparison(string unmetTextTermId)
    {
      unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
    }


    public override bool IsMet()
    {
      int rank = GameQueries.GET_PLAYER_SCHOOL_RANK.Execute();
      return IsMet(rank, valueToCompare.Value);
    }
    
    
    protected abstract bool IsMet(int playerRank, int compareValue);


    public override string UnmetText
    {
      get
      {
        // The message shows the configured rank in its single slot, formatted as plain digits.
        unmetText.SetParameter(0, valueToCompare.Value.ToString());
        return unmetText.ToString();
      }
    }
  }
}
