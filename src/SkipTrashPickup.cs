/*
 * Event effect that dispatches STOP_TRASH_COLLECTION_BY_DAYS with numberOfDays and shows that
 * number in its one-parameter localized template.
 */
using Common;

namespace Game {
    [Group("Game.Garbage")]
    public class SkipTrashPickup : AcademiaEventEffect {
        public NamedInt numberOfDays { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.SkipTrashPickup", 1);

        public SkipTrashPickup() : base("Garbage")
        {
        }

        public override void Apply()
        {
            // The day count is passed on as configured, and no range is checked here.
            GameSignals.STOP_TRASH_COLLECTION_BY_DAYS.Dispatch(numberOfDays.Value);
        }

        public override string Text {
            get {
                text.SetParameter(0, numberOfDays.Value.ToString());
                return text.ToString();
            }
        }
    }
}
