/*
 * Delinquency effect fixed to the SMOKER type, with its own label template.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public class StudentsBecomeSmokers : StudentsBecomeDelinquents {
        public StudentsBecomeSmokers() : base(DelinquencyType.SMOKER, "Events/Effect.StudentsWillBecomeSmokers")
        {
        }
    }
}
