/*
 * Base for funds deductions scaled by a count that each subclass supplies through Multiplier.
 * Apply and Text each read Multiplier again, so the shown total and the charged total match only
 * while the count stays the same between the two reads.
 */
using Common;
using UnityEngine;

namespace Game {
    [Group("Game.Funds")]
    public abstract class DeductMultipliedFunds : AcademiaEventEffect {
        protected abstract int Multiplier { get; }

        public NamedInt fundsAmount { get; set; }

        public DeductMultipliedFunds() : base("Funds", EventThemes.FUNDS_TEXT_COLOR)
        {
        }

        public override void Apply()
        {
            Assertion.Assert(fundsAmount.Value > 0);
            // For example, Multiplier 4 and fundsAmount 250 charge 1000, while a count of zero
            // dispatches an amount of 0.
            int finalAmount = Multiplier * fundsAmount.Value;
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(finalAmount, "Events/EventEffect"));
        }

        public override string Text {
            get {
                int finalAmount = Multiplier * fundsAmount.Value;
                return "-$" + TextUtils.AsCommaSeparated(finalAmount);
            }
        }
    }
}
