using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Daily utility costs as the school pays them: a base cost per day times the loaded
    /// scenario's modifier for that utility, rounded to whole dollars. Example: a base of 10 with a
    /// modifier of 1.5 costs 15.
    /// </summary>
    public static class UtilitiesCostUtils
    {
        public static int GetModifiedElectricityCostPerDay(int baseCostPerDay)
        {
            return Modify(baseCostPerDay, GameQueries.GET_SCENARIO_ELECTRICITY_COST_MODIFIER);
        }

        public static int GetModifiedWaterCostPerDay(int baseCostPerDay)
        {
            return Modify(baseCostPerDay, GameQueries.GET_SCENARIO_WATER_COST_MODIFIER);
        }

        /// <summary>
        /// The scenario handler answers the modifier, 1 while no scenario is loaded. Without a
        /// scenario handler in the scene no scenario can be loaded, so the base cost stands.
        /// </summary>
        private static int Modify(int baseCostPerDay, Query<object, float> modifier)
        {
            float value = modifier.HasProvider ? modifier.Execute() : 1f;
            return Mathf.RoundToInt(baseCostPerDay * value);
        }
    }
}
