/*
 * Prestige requirement met when the current prestige is at most the configured value, so 800
 * against 1000 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Prestige")]
  public class HasPrestigeLesserThanOrEqual : PrestigeComparison
  {
    public HasPrestigeLesserThanOrEqual() : base("Events/Requirement.HasPrestigeLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int prestige, int compareValue)
    {
      return prestige <= compareValue;
    }
  }
}
