/*
 * Rank requirement met when the rival school rank is numerically at least the configured value, so
 * 5 against 3 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public class IsRivalRankGreaterThanOrEqual : RivalRankComparison
  {
    public IsRivalRankGreaterThanOrEqual() : base("Events/Requirement.IsRivalRankGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int playerRank, int compareValue)
    {
      return playerRank >= compareValue;
    }
  }
}
