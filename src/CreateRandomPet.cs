/*
 * Event effect that dispatches CREATE_RANDOM_PET with no parameters and shows a fixed translated
 * label for adding a pet.
 */
using Common;

namespace Game {
    [Group("Game.Pet")]
    public class CreateRandomPet : AcademiaEventEffect {
        public CreateRandomPet() : base("Pet", EventThemes.NORMAL_TEXT_COLOR)
        {
        }

        public override void Apply()
        {
            GameSignals.CREATE_RANDOM_PET.Dispatch();
        }

        public override string Text {
            get { return LocalizationCenter.GetTranslation("Events/Effect.AddPet"); }
        }
    }
}
