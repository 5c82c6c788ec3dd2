/*
 * Delinquency effect fixed to the BULLY type, with its own label template.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public class StudentsBecomeBullies : StudentsBecomeDelinquents {
        public StudentsBecomeBullies() : base(DelinquencyType.BULLY, "Events/Effect.StudentsWillBecomeBullies")
        {
        }
    }
}
