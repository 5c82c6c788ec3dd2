/*
 * Computes a zone's daily electricity and water cost from the objects its static data requires.
 */
using Common;

namespace Game {

  public static class ZoneDetailsUtils {

    public static int ComputeElectricityCostPerDay(Zone zone) {
      var staticData = zone.StaticData;
      var totalCost = 0;
      // For each requirement whose item has a positive base cost, the modified per-day cost is
      // multiplied by how many of that object the zone holds. For example, a modified cost of 3
      // with 4 objects adds 12. Items without static data are asserted on and skipped.
      for (var i = 0; i < staticData.RequirementsCount; i++) {
        var requirement = staticData.GetRequirementAt(i);
        var itemStaticData = TileItemStaticData.Resolve(requirement.ObjectName);
        Assertion.AssertNotNull(itemStaticData, requirement.ObjectName);
        if (itemStaticData != null && itemStaticData.BaseElectricityCost > 0) {
          var modifiedElectricityCost = UtilitiesCostUtils.GetModifiedElectricityCostPerDay(itemStaticData.BaseElectricityCost);
          totalCost += modifiedElectricityCost * zone.GetObjectCount(requirement.ObjectName);
        }
      }

      return totalCost;
    }

    public static int ComputeWaterCostPerDay(Zone zone) {
      var staticData = zone.StaticData;
      var totalCost = 0;
      // Same walk as the electricity total, using water costs; a requirement listed twice would be
      // counted twice.
      for (var i = 0; i < staticData.RequirementsCount; i++) {
        var requirement = staticData.GetRequirementAt(i);
        var itemStaticData = TileItemStaticData.Resolve(requirement.ObjectName);
        Assertion.AssertNotNull(itemStaticData, requirement.ObjectName);
        if (itemStaticData != null && itemStaticData.BaseWaterCost > 0) {
          var modifiedWaterCost = UtilitiesCostUtils.GetModifiedWaterCostPerDay(itemStaticData.BaseWaterCost);
          totalCost += modifiedWaterCost * zone.GetObjectCount(requirement.ObjectName);
        }
      }
      return totalCost;
    }

  }

}
