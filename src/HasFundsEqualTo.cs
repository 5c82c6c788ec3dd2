/*
 * Funds requirement met only when funds exactly equal the configured value, through
 * FundsComparison's comparison hook.
 */
using Common;

namespace Game
{
  [Group("Game.Funds")]
  public class HasFundsEqualTo : FundsComparison
  {
    public HasFundsEqualTo() : base("Events/Requirement.HasFundsEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int funds, int compareValue)
    {
      return funds == compareValue;
    }
  }
}
