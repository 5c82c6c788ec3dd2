/*
 * Delinquency requirement met when the delinquent count from DelinquentsCountComparison is at
 * least the configured value, so 6 against 5 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Delinquency")]
  public class IsDelinquentsGreaterThanOrEqualTo : DelinquentsCountComparison
  {
    public IsDelinquentsGreaterThanOrEqualTo() : base("Events/Requirement.IsDelinquentsGreaterThanOrEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int delinquentsCount, int compareValue)
    {
      return delinquentsCount >= compareValue;
    }
  }
}
