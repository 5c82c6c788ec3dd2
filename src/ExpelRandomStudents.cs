/*
 * Event effect that expels a given number of random students, optionally only of one gender, and
 * then posts an "XStudentsExpelled" notification with the count. ResolveParameter builds the
 * StudentLeaveParameter. The notification's single-slot parameter array is reused on every Apply.
 */
using Common;

namespace Game {
    [Group("Game.Student")]
    public class ExpelRandomStudents : AcademiaEventEffect {
        public NamedInt studentCount { get; set; }
        public NamedString gender { get; set; }
        private readonly object[] notificationParameter = new object[1];

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.StudentsWillBeExpelled", 1);

        public ExpelRandomStudents() : base("Student")
        {
        }

        public override void Apply()
        {
            // The gender field, when set, limits which students are expelled.
            GameSignals.EXPEL_RANDOM_NUMBER_OF_STUDENTS.Dispatch(ResolveParameter());
            // The notification shows the configured count, converted to a string.
            notificationParameter[0] = studentCount.Value.ToString();
            NotificationManager.AddNotification("XStudentsExpelled", notificationParameter, null);
        }

        StudentLeaveParameter ResolveParameter()
        {
            // With no gender set, the parameter carries only the count and false. Otherwise the
            // gender's index is added as an option.
            if (string.IsNullOrEmpty(gender.Value)) {
                return new StudentLeaveParameter(studentCount.Value, false);
            }

            var genderData = Gender.Convert(gender.Value);
            return new StudentLeaveParameter(studentCount.Value, false, Option<int>.AsOption(genderData.Index));
        }

        public override string Text {
            get {
                text.SetParameter(0, studentCount.Value.ToString());
                return text.ToString();
            }
        }
    }
}
