/*
 * Funds deduction whose per-unit amount is multiplied by EventUtils.WaterObjectsCount.
 */
using Common;

namespace Game {
    [Group("Game.Funds")]
    public class DeductFundsPerWaterObject : DeductMultipliedFunds {
        protected override int Multiplier {
            get { return EventUtils.WaterObjectsCount; }
        }
    }
}
