/*
 * Zone requirement met only when the zone count exactly equals the configured value.
 */
using Common;

namespace Game
{
  [Group("Game.Zone")]
  public class HasZonesEqualTo : ZoneCountComparison
  {
    public HasZonesEqualTo() : base("Events/Requirement.HasZonesEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int zoneCount, int compareValue)
    {
      return zoneCount == compareValue;
    }
  }
}
