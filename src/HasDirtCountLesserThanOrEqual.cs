/*
 * Dirt requirement met when the dirt count is at most the configured value, so 3 against 5 passes
 * and 6 fails.
 */
using Common;

namespace Game
{
  [Group("Game.Dirt")]
  public class HasDirtCountLesserThanOrEqual : HasDirtCountComparison
  {
    public HasDirtCountLesserThanOrEqual() : base("Events/Requirement.HasDirtCountLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int dirtCount, int compareValue)
    {
      return dirtCount <= compareValue;
    }
  }
}
