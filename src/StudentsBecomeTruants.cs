/*
 * Delinquency effect fixed to the TRUANT type, with its own label template.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public class StudentsBecomeTruants : StudentsBecomeDelinquents {
        public StudentsBecomeTruants() : base(DelinquencyType.TRUANT, "Events/Effect.StudentsWillBecomeTruants")
        {
        }
    }
}
