/*
 * Dirt requirement met when the dirt count is at least the configured value, so 7 against 5 passes
 * and 4 fails.
 */
using Common;

namespace Game
{
  [Group("Game.Dirt")]
  public class HasDirtCountGreaterThanOrEqual : HasDirtCountComparison
  {
    public HasDirtCountGreaterThanOrEqual() : base("Events/Requirement.HasDirtCountGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int dirtCount, int compareValue)
    {
      return dirtCount >= compareValue;
    }
  }
}
