/*
 * Event effect that lowers learning points in one subject for all students. Apply converts the
 * subject name and dispatches AlterLearningPoints with the subject's id, the negated amount, and 0
 * and true as its last two arguments. Text fills a two-parameter template with the negative signed
 * amount and the translated subject name.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game {
    [Group("Game.Learning")]
    public class DeductLearningToAllStudents : AcademiaEventEffect {
        public NamedString subject { get; set; }
        public NamedInt amount { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.AlterLearningPointsToAll", 2);

        public DeductLearningToAllStudents() : base("Learning")
        {
        }

        public override string Icon {
            get { return subject.Value; }
        }

        public override void Apply()
        {
            var subjectType = Subject.Convert(subject.Value);
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // The amount is configured as a positive number and negated here, so 5 removes 5
            // points and is shown as the signed text of -5.
            Assertion.Assert(amount.Value > 0);
            Signal.Dispatch(entityManager, new AlterLearningPoints(subjectType.intId, -amount.Value, 0, true));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsSignedText(-amount.Value));
                var subjectName = LocalizationCenter.GetTranslation(subject.Value);
                text.SetParameter(1, subjectName);

                return text.ToString();
            }
        }
    }
}
