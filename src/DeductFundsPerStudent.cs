/*
 * Funds deduction whose per-unit amount is multiplied by the current student count.
 */
using Common;

namespace Game {
    [Group("Game.Funds")]
    public class DeductFundsPerStudent : DeductMultipliedFunds {
        protected override int Multiplier {
            get { return GameQueries.GET_STUDENT_COUNT.Execute(); }
        }
    }
}
