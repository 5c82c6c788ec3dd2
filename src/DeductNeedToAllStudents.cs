/*
 * Event effect that lowers one named need for every student. Apply converts the need name and
 * dispatches AlterStudentsNeed with the negated amount through the default world's entity manager.
 * Text fills the two-parameter template with the negative signed amount and the translated need
 * name.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game {
    [Group("Game.Needs")]
    public class DeductNeedToAllStudents : AcademiaEventEffect {
        public NamedString need { get; set; }
        public NamedInt amount { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.AlterNeedToAll", 2);

        public DeductNeedToAllStudents() : base("Need")
        {
        }

        public override string Icon {
            get { return need.Value; }
        }

        public override void Apply()
        {
            var needType = NeedType.Convert(need.Value);
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // The amount is configured as a positive number and negated in the dispatch; for
            // example, 20 becomes -20.
            Assertion.Assert(amount.Value > 0);
            Signal.Dispatch(entityManager, new AlterStudentsNeed(needType.numericId, -amount.Value));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsSignedText(-amount.Value));
                var needString = LocalizationCenter.GetTranslation(need.Value);
                text.SetParameter(1, needString);

                return text.ToString();
            }
        }
    }
}
