/*
 * Prestige requirement met when the current prestige is at least the configured value, so 1200
 * against 1000 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Prestige")]
  public class HasPrestigeGreaterThanOrEqual : PrestigeComparison
  {
    public HasPrestigeGreaterThanOrEqual() : base("Events/Requirement.HasPrestigeGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int prestige, int compareValue)
    {
      return prestige >= compareValue;
    }
  }
}
