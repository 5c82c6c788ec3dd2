/*
 * Rank requirement met when the player school rank is numerically at most the configured value, so
 * 2 against 3 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public class IsPlayerRankLesserThanOrEqual : PlayerRankComparison
  {
    public IsPlayerRankLesserThanOrEqual() : base("Events/Requirement.IsPlayerRankLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int playerRank, int compareValue)
    {
      return playerRank <= compareValue;
    }
  }
}
