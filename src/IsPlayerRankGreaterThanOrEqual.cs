/*
 * Rank requirement met when the player school rank is numerically at least the configured value,
 * so 5 against 3 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public class IsPlayerRankGreaterThanOrEqual : PlayerRankComparison
  {
    public IsPlayerRankGreaterThanOrEqual() : base("Events/Requirement.IsPlayerRankGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int playerRank, int compareValue)
    {
      return playerRank >= compareValue;
    }
  }
}
