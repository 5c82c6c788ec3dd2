/*
 * Rank requirement met when the rival school rank is numerically at most the configured value, so
 * 2 against 3 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Rank")]
  public class IsRivalRankLesserThanOrEqual : RivalRankComparison
  {
    public IsRivalRankLesserThanOrEqual() : base("Events/Requirement.IsRivalRankLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int playerRank, int compareValue)
    {
      return playerRank <= compareValue;
    }
  }
}
