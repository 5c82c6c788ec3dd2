/*
 * Zone requirement met when the zone count is at least the configured value, so 4 against 3
 * passes.
 */
using Common;

namespace Game
{
  [Group("Game.Zone")]
  public class HasZonesGreaterThanOrEqual : ZoneCountComparison
  {
    public HasZonesGreaterThanOrEqual() : base("Events/Requirement.HasZonesGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int zoneCount, int compareValue)
    {
      return zoneCount >= compareValue;
    }
  }
}
