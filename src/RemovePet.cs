/*
 * Event effect that dispatches DESTROY_ALL_PETS with no parameters and shows the fixed translated
 * label "Events/Effect.RemovePet".
 */
using Common;

namespace Game {
    [Group("Game.Pet")]
    public class RemovePet : AcademiaEventEffect {
        public RemovePet() : base("Pet", EventThemes.NORMAL_TEXT_COLOR)
        {
        }

        public override void Apply()
        {
            GameSignals.DESTROY_ALL_PETS.Dispatch();
        }

        public override string Text {
            get {
                return LocalizationCenter.GetTranslation("Events/Effect.RemovePet");
            }
        }
    }
}
