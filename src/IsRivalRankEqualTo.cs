/*
 * Rank requirement met only when the rival school rank exactly equals the configured number.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public class IsRivalRankEqualTo : RivalRankComparison
  {
    public IsRivalRankEqualTo() : base("Events/Requirement.IsRivalRankEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int playerRank, int compareValue)
    {
      return playerRank == compareValue;
    }
  }
}
