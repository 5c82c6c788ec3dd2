/*
 * Zone requirement met when the zone count is at most the configured value, so 2 against 3 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Zone")]
  public class HasZonesLesserThanOrEqual : ZoneCountComparison
  {
    public HasZonesLesserThanOrEqual() : base("Events/Requirement.HasZonesLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int zoneCount, int compareValue)
    {
      return zoneCount <= compareValue;
    }
  }
}
