/*
 * Rank requirement met only when the player school rank exactly equals the configured number, for
 * example 3 against 3.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public class IsPlayerRankEqualTo : PlayerRankComparison
  {
    public IsPlayerRankEqualTo() : base("Events/Requirement.IsPlayerRankEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int playerRank, int compareValue)
    {
      return playerRank == compareValue;
    }
  }
}
