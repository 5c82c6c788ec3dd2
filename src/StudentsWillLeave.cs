/*
 * Event effect that flags a given number of random students to leave. It dispatches
 * FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE with a StudentLeaveParameter holding that count and
 * false, and shows the count in its one-parameter template.
 */
using Common;

namespace Game {
    [Group("Game.Student")]
    public class StudentsWillLeave : AcademiaEventEffect {
        public NamedInt studentCount { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.StudentsWillLeave", 1);

        public StudentsWillLeave() : base("Student")
        {
        }

        public override void Apply()
        {
            GameSignals.FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE.Dispatch(new StudentLeaveParameter(studentCount.Value, false));
        }

        public override string Text {
            get {
                text.SetParameter(0, studentCount.Value.ToString());
                return text.ToString();
            }
        }
    }
}
