/*
 * Funds deduction whose per-unit amount is multiplied by the number of objects named objectName,
 * as returned by GET_OBJECT_COUNT.
 */
using Common;

namespace Game {
    [Group("Game.Funds")]
    public class DeductFundsPerObject : DeductMultipliedFunds {
        public NamedString objectName { get; set; }

        protected override int Multiplier {
            get { return GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectName.Value)); }
        }
    }
}
