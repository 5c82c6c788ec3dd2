/*
 * Event effect that lowers one named need for students of one year level. Apply dispatches
 * AlterStudentsNeed with the need's numeric id, the negated amount and the year level value. Text
 * fills a three-parameter template with the negative signed amount, the translated need name and
 * the year level's localized description.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game {
    [Group("Game.Needs")]
    public class DeductNeedToYearLevel : AcademiaEventEffect {
        public NamedString need { get; set; }
        public NamedInt amount { get; set; }
        public NamedInt yearLevel { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.AlterNeedToYearLevel", 3);

        public DeductNeedToYearLevel() : base("Need")
        {
        }

        public override string Icon {
            get { return need.Value; }
        }

        public override void Apply()
        {
            var needType = NeedType.Convert(need.Value);
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // Only positive amounts pass, because the sign comes from the negation below; an
            // amount of 15 is sent as -15.
            Assertion.Assert(amount.Value > 0);
            Signal.Dispatch(entityManager, new AlterStudentsNeed(needType.numericId, -amount.Value, yearLevel.Value));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsSignedText(-amount.Value));
                string needString = LocalizationCenter.GetTranslation(need.Value);
                text.SetParameter(1, needString);
                var yearLevelDescription = YearLevel.Convert(yearLevel.Value).LocalizedDescription;
                text.SetParameter(2, yearLevelDescription);

                return text.ToString();
            }
        }
    }
}
