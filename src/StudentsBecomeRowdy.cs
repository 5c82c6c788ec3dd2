/*
 * Delinquency effect fixed to the ROWDY type, with its own label template.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public class StudentsBecomeRowdy : StudentsBecomeDelinquents {
        public StudentsBecomeRowdy() : base(DelinquencyType.ROWDY, "Events/Effect.StudentsWillBecomeRowdy")
        {
        }
    }
}
