/*
 * Event effect that changes one subject's learning points for all students. Its icon is the
 * subject name, and its label is a localized two-slot text that names the amount and the subject.
 */
using CommonEcs;
using Common;
using Unity.Entities;

namespace Game
{
	[Group("Game.Learning")]
	public class AddLearningToAllStudents : AcademiaEventEffect
	{
		public NamedString subject { get; set; }

		public NamedInt amount { get; set; }

		/// <summary>
		/// One shared formatter with two slots, refilled each time Text is read.
		/// </summary>
		private readonly LocalizedFormattedText text = new LocalizedFormattedText("Events/Effect.AlterLearningPointsToAll", 2);

		public override string Icon => subject.Value;

		public override string Text
		{
			get
			{
				// Slot 0 is the signed amount and slot 1 is the translated subject name.
				text.SetParameter(0, amount.Value.AsSignedText());
				string translation = LocalizationCenter.GetTranslation(subject.Value);
				text.SetParameter(1, translation);
				return text.ToString();
			}
		}

		public AddLearningToAllStudents()
			: base("Learning")
		{
		}

		public override void Apply()
		{
			Subject subject = Subject.Convert(this.subject.Value);
			EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
			// Passes year level 0 and true as the last two arguments, where the year-level effect
			// passes its own level and false.
			CommonEcs.Signal.Dispatch(entityManager, new AlterLearningPoints(subject.intId, amount.Value, 0, true));
		}
	}
}
