/*
 * Event effect that scales the goon visit chance. Apply sends
 * SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER with one minus the amount, and Text shows the amount as
 * a percentage.
 */
using Common;

namespace Game {
    [Group("Game.Goons")]
    public class ReduceGoonsVisitChance : AcademiaEventEffect {
        public NamedFloat amount { get; set; }

        readonly LocalizedFormattedText eventText =
            new LocalizedFormattedText("Events/Effect.ReduceGoonsVisitChance", 1);

        public ReduceGoonsVisitChance() : base("Goon")
        {
        }

        public override void Apply()
        {
            // For example, an amount of 0.25 gives a multiplier of 0.75.
            var modifier = 1f - amount.Value;
            GameSignals.SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER.Dispatch(modifier);
        }

        public override string Text {
            get {
                eventText.SetParameter(0, TextUtils.ToPercentText(amount.Value));
                return eventText.ToString();
            }
        }
    }
}
