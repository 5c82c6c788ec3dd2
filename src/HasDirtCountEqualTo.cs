/*
 * Dirt requirement that is met only when the dirt count exactly equals the configured value, for
 * example 5 against 5.
 */
using Common;

namespace Game
{
  [Group("Game.Dirt")]
  public class HasDirtCountEqualTo : HasDirtCountComparison
  {
    public HasDirtCountEqualTo() : base("Events/Requirement.HasDirtCountEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int dirtCount, int compareValue)
    {
      return dirtCount == compareValue;
    }
  }
}
