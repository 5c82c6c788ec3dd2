/*
 * Gender-limited delinquency effect fixed to TRUANT, using the same label template as
 * StudentsBecomeTruants.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public class StudentsWithGenderBecomeTruants : StudentsWithGenderBecomeDelinquents {
        public StudentsWithGenderBecomeTruants() : base(DelinquencyType.TRUANT, "Events/Effect.StudentsWillBecomeTruants")
        {
        }
    }
}
