/*
 * Event effect that changes one subject's learning points for the students of one year level. Its
 * label is a localized three-slot text that names the amount, the subject and the year level.
 */
using Common;
using CommonEcs;
using Unity.Entities;

namespace Game
{
	[Group("Game.Learning")]
	public class AddLearningToYearLevel : AcademiaEventEffect
	{
		public NamedString subject { get; set; }

		public NamedInt amount { get; set; }

		public NamedInt yearLevel { get; set; }

		private readonly LocalizedFormattedText text = new LocalizedFormattedText("Events/Effect.AlterLearningPointsToYearLevel", 3);

		public override string Icon => subject.Value;

		public override string Text
		{
			get
			{
				text.SetParameter(0, amount.Value.AsSignedText());
				string translation = LocalizationCenter.GetTranslation(subject.Value);
				text.SetParameter(1, translation);
				// Converts the stored int to a YearLevel so that its localized description fills
				// slot 2.
				YearLevel yearLevel = YearLevel.Convert(this.yearLevel.Value);
				text.SetParameter(2, yearLevel.LocalizedDescription);
				return text.ToString();
			}
		}

		public AddLearningToYearLevel()
			: base("Learning")
		{
		}

		public override void Apply()
		{
			Subject subject = Subject.Convert(this.subject.Value);
			EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
			// Passes the configured year level with false as the last argument, unlike the
			// all-students effect, which passes 0 and true.
			CommonEcs.Signal.Dispatch(entityManager, new AlterLearningPoints(subject.intId, amount.Value, yearLevel.Value, false));
		}
	}
}
