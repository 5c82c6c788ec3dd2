/*
 * Funds requirement met when funds are at most the configured value, so 400 against 500 passes and
 * 600 fails.
 */
using Common;

namespace Game
{
  [Group("Game.Funds")]
  public class HasFundsLesserThanOrEqual : FundsComparison
  {
    public HasFundsLesserThanOrEqual() : base("Events/Requirement.HasFundsLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int funds, int compareValue)
    {
      return funds <= compareValue;
    }
  }
}
