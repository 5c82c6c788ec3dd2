/*
 * Funds requirement met when funds are at least the configured value, so 1000 against 500 passes
 * and 400 fails.
 */
using Common;

namespace Game
{
  [Group("Game.Funds")]
  public class HasFundsGreaterThanOrEqual : FundsComparison
  {
    public HasFundsGreaterThanOrEqual() : base("Events/Requirement.HasFundsGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int funds, int compareValue)
    {
      return funds >= compareValue;
    }
  }
}
