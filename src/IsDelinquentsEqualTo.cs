/*
 * Delinquency requirement met only when the delinquent count from DelinquentsCountComparison
 * exactly equals the configured value.
 */
using Common;

namespace Game
{
  [Group("Game.Delinquency")]
  public class IsDelinquentsEqualTo : DelinquentsCountComparison
  {
    public IsDelinquentsEqualTo() : base("Events/Requirement.IsDelinquentsEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int delinquentsCount, int compareValue)
    {
      return delinquentsCount == compareValue;
    }
  }
}
