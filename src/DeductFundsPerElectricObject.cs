/*
 * Funds deduction whose per-unit amount is multiplied by EventUtils.ElectricObjectsCount.
 */
using Common;

namespace Game {
    [Group("Game.Funds")]
    public class DeductFundsPerElectricObject : DeductMultipliedFunds {
        protected override int Multiplier {
            get { return EventUtils.ElectricObjectsCount; }
        }
    }
}
