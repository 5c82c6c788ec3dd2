/*
 * Event effect that raises one named need only for students of one year level. Apply converts the
 * need name and dispatches AlterStudentsNeed with the need's numeric id, the amount and the year
 * level value. Text fills a three-parameter localized template with the signed amount, the
 * translated need name and the year level's localized description.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game {
    [Group("Game.Needs")]
    public class AddNeedToYearLevel : AcademiaEventEffect {
        public NamedString need { get; set; }
        public NamedInt amount { get; set; }
        public NamedInt yearLevel { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.AlterNeedToYearLevel", 3);

        public AddNeedToYearLevel() : base("Need")
        {
        }

        public override string Icon {
            get { return need.Value; }
        }

        public override void Apply()
        {
            var needType = NeedType.Convert(need.Value);
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // The amount must be positive, because this effect only adds to the need.
            Assertion.Assert(amount.Value > 0);
            Signal.Dispatch(entityManager, new AlterStudentsNeed(needType.numericId, amount.Value, yearLevel.Value));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsSignedText(amount.Value));
                string needString = LocalizationCenter.GetTranslation(need.Value);
                text.SetParameter(1, needString);
                var yearLevelDescription = YearLevel.Convert(yearLevel.Value).LocalizedDescription;
                text.SetParameter(2, yearLevelDescription);

                return text.ToString();
            }
        }
    }
}
