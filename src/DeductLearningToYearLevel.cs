/*
 * Event effect that lowers learning points in one subject only for students of one year level.
 * Apply dispatches AlterLearningPoints with the subject's id, the negated amount, the year level
 * value and false. Text fills a three-parameter template with the negative signed amount, the
 * translated subject name and the year level's localized description.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game {
    [Group("Game.Learning")]
    public class DeductLearningToYearLevel : AcademiaEventEffect {
        public NamedString subject { get; set; }
        public NamedInt amount { get; set; }
        public NamedInt yearLevel { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.AlterLearningPointsToYearLevel", 3);

        public DeductLearningToYearLevel() : base("Learning")
        {
        }

        public override string Icon {
            get { return subject.Value; }
        }

        public override void Apply()
        {
            Subject subjectType = Subject.Convert(subject.Value);
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // The configured amount must be positive, and negating it makes this a deduction; for
            // example, 10 is sent as -10.
            Assertion.Assert(amount.Value > 0);
            Signal.Dispatch(entityManager, new AlterLearningPoints(subjectType.intId, -amount.Value, yearLevel.Value, false));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsSignedText(-amount.Value));
                var subjectName = LocalizationCenter.GetTranslation(subject.Value);
                text.SetParameter(1, subjectName);
                var yearLevelDescription = YearLevel.Convert(yearLevel.Value).LocalizedDescription;
                text.SetParameter(2, yearLevelDescription);

                return text.ToString();
            }
        }
    }
}
