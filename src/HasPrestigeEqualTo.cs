/*
 * Prestige requirement met only when the current prestige exactly equals the configured value.
 */
using Common;

namespace Game
{
  [Group("Game.Prestige")]
  public class HasPrestigeEqualTo : PrestigeComparison
  {
    public HasPrestigeEqualTo() : base("Events/Requirement.HasPrestigeEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int prestige, int compareValue)
    {
      return prestige == compareValue;
    }
  }
}
