/*
 * Event requirements that each read one game query and test it against values set in the editor.
 * The abstract bases fetch the live number in IsMet() and leave the comparison to a protected
 * overload in each subclass. UnmetText fills a localized template, held per instance, with the
 * configured values each time it is read.
 */
using System;
using Common;


namespace Game {
	[Group("Game.Teacher")]
	public class CanRemoveTeachers : GameEvent.Requirement {
		/// <summary>
		/// One slot, filled with the required count when the text is read.
		/// </summary>
		private readonly LocalizedFormattedText unmetText = new LocalizedFormattedText("Events/Requirement.CanRemoveTeachers.Unmet", 1);

		public NamedInt count { get; set; }

		public override bool IsMet() {
			// Met when at least count teachers can be removed; for a count of 3, a removable count
			// of 3 or more passes.
			return (GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute() >= this.count.Value);
		}

		public override string UnmetText {
			get {
				this.unmetText.SetParameter(0, this.count.Value.ToString());
				return this.unmetText.ToString();
			}
		}
	}

	[Group("Test")]
	public class CantBeMet : GameEvent.Requirement {
		/// <summary>
		/// Never met, and its UnmetText gives null rather than a message.
		/// </summary>
		public override bool IsMet() {
			return false;
		}

		public override string UnmetText {
			get { return null; }
		}
	}

	[Group("Game.Time")]
	public abstract class DayComparison : GameEvent.Requirement {
		public NamedInt valueToCompare { get; set; }

		public override bool IsMet() {
			// Compares the current day from GET_DAY against valueToCompare; subclasses choose the
			// operator.
			int currentDay = GameQueries.GET_DAY.Execute();
			return this.IsMet(currentDay, this.valueToCompare.Value);
		}

		protected abstract bool IsMet(int day, int compareValue);

		protected int ValueToCompare {
			get { return this.valueToCompare.Value; }
		}
	}

	[Group("Game.Subject")]
	public abstract class HasAverageLearningPointsComparison : GameEvent.Requirement {
		private readonly LocalizedFormattedText unmetText;

		public NamedBool allYearLevel { get; set; }
		public NamedInt yearLevel { get; set; }
		public NamedString subject { get; set; }
		public NamedInt valueToCompare { get; set; }

		protected HasAverageLearningPointsComparison(string unmetTextTermId) {
			// The template has three slots: subject, year level and threshold.
			this.unmetText = new LocalizedFormattedText(unmetTextTermId, 3);
		}

		protected abstract bool IsMet(float average, float compareValue);

		public override bool IsMet() {
			// A single year level must be 1 to 4; the check is skipped when averaging over all
			// year levels.
			if (!this.allYearLevel.Value) {
				Assertion.Assert(this.yearLevel.Value >= 1 && this.yearLevel.Value <= 4, "allYearLevel is unticked and the value of yearLevel is invalid. It must not be zero or more than 4.");
			}

			// All-years mode averages the subject over every level; otherwise only the chosen
			// level is averaged, for example level 2 of the subject.
			float average = this.allYearLevel.Value
				? GameQueries.GET_AVERAGE_LEARNING_POINTS.Execute(this.subject.Value)
				: GameQueries.GET_AVERAGE_LEARNING_BY_YEAR_LEVEL.Execute(new YearLevelAndSubject(this.yearLevel.Value, this.subject.Value));

			// The int threshold widens to float here, so subclasses compare floats with a
			// tolerance.
			return this.IsMet(average, this.valueToCompare.Value);
		}

		public override string UnmetText {
			get {
				// subject.Value serves both as the query key and as the translation term.
				string subjectDescription = LocalizationCenter.GetTranslation(this.subject.Value);
				this.unmetText.SetParameter(0, subjectDescription);
				YearLevel level = YearLevel.Convert(this.yearLevel.Value);
				this.unmetText.SetParameter(1, level.LocalizedDescription);
				this.unmetText.SetParameter(2, this.valueToCompare.Value.ToString());

				return this.unmetText.ToString();
			}
		}
	}

	public class HasAverageLearningPointsEqualTo : HasAverageLearningPointsComparison {
		public HasAverageLearningPointsEqualTo() : base("Events/Requirement.HasAverageLearningPointsEqualTo.Unmet") {
		}

		protected override bool IsMet(float average, float compareValue) {
			// Tolerant comparisons keep a tiny float error in the computed average from flipping
			// the result.
			return Comparison.TolerantEquals(average, compareValue);
		}
	}

	public class HasAverageLearningPointsGreaterThanOrEqual : HasAverageLearningPointsComparison {
		public HasAverageLearningPointsGreaterThanOrEqual() : base("Events/Requirement.HasAverageLearningPointsGreaterThanOrEqual.Unmet") {
		}

		protected override bool IsMet(float average, float compareValue) {
			return Comparison.TolerantGreaterThanOrEquals(average, compareValue);
		}
	}

	[Group("Game.Subject")]
	public class HasAverageLearningPointsLesserThanOrEqual : HasAverageLearningPointsComparison {
		public HasAverageLearningPointsLesserThanOrEqual() : base("Events/Requirement.HasAverageLearningPointsLesserThanOrEqual.Unmet") {
		}

		protected override bool IsMet(float average, float compareValue) {
			return Comparison.TolerantLesserThanOrEquals(average, compareValue);
		}
	}

	[Group("Game.Delinquency")]
	public abstract class DelinquentsCountComparison : GameEvent.Requirement {
		private readonly LocalizedFormattedText unmetText;

		public NamedInt valueToCompare { get; set; }

		protected DelinquentsCountComparison(string unmetTextTermId) {
			// One slot, filled with the threshold.
			this.unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
		}

		protected abstract bool IsMet(int delinquentsCount, int compareValue);

		public override bool IsMet() {
			// Reads the current delinquent count; the subclass supplies the comparison.
			int actualDelinquentsCount = GameQueries.GET_DELINQUENTS_COUNT.Execute();
			return this.IsMet(actualDelinquentsCount, this.valueToCompare.Value);
		}

		public override string UnmetText {
			get {
				this.unmetText.SetParameter(0, this.valueToCompare.Value.ToString());
				return this.unmetText.ToString();
			}
		}
	}
}
