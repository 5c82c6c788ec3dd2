/*
 * Event effect that raises one named need for every student. Apply converts the need name to a
 * need type and dispatches an AlterStudentsNeed signal through the default world's entity manager.
 * Text fills a two-parameter localized template with the signed amount and the translated need
 * name.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game {
    [Group("Game.Needs")]
    public class AddNeedToAllStudents : AcademiaEventEffect {
        public NamedString need { get; set; }
        public NamedInt amount { get; set; }

        readonly LocalizedFormattedText text =
            new LocalizedFormattedText("Events/Effect.AlterNeedToAll", 2);

        public AddNeedToAllStudents() : base("Need")
        {
        }

        public override string Icon {
            get { return need.Value; }
        }

        public override void Apply()
        {
            var needType = NeedType.Convert(need.Value);
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // Only a positive amount is accepted, since this effect always adds to the need.
            Assertion.Assert(amount.Value > 0);
            Signal.Dispatch(entityManager, new AlterStudentsNeed(needType.numericId, amount.Value));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsSignedText(amount.Value));
                var needString = LocalizationCenter.GetTranslation(need.Value);
                text.SetParameter(1, needString);

                return text.ToString();
            }
        }
    }
}
