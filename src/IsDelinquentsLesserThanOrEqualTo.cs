/*
 * Delinquency requirement met when the delinquent count from DelinquentsCountComparison is at most
 * the configured value, so 2 against 5 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Delinquency")]
  public class IsDelinquentsLesserThanOrEqualTo : DelinquentsCountComparison
  {
    public IsDelinquentsLesserThanOrEqualTo() : base("Events/Requirement.IsDelinquentsLesserThanOrEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int delinquentsCount, int compareValue)
    {
      return delinquentsCount <= compareValue;
    }
  }
}
