/*
 * Base for effects that turn a number of students of one gender into one kind of delinquent.
 * Subclasses fix the delinquency type and label template. Apply requires a gender, converts it and
 * dispatches SET_DELINQUENTS with the type id, the count and the gender's index as an option.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public abstract class StudentsWithGenderBecomeDelinquents : AcademiaEventEffect {
        public NamedInt studentCount { get; set; }
        public NamedString gender { get; set; }
        private readonly DelinquencyType delinquencyType;

        readonly LocalizedFormattedText text;

        protected StudentsWithGenderBecomeDelinquents(DelinquencyType delinquencyType, string labelBaseTextId) :
            base("Student", EventThemes.NORMAL_TEXT_COLOR)
        {
            Assertion.Assert(delinquencyType != DelinquencyType.NONE);
            this.delinquencyType = delinquencyType;
            text = new LocalizedFormattedText(labelBaseTextId, 1);
        }

        public override void Apply()
        {
            // Gender is required here, not optional, and an empty value is rejected by the
            // assertion.
            Assertion.AssertNotEmpty(gender.Value, "gender");
            var genderData = Gender.Convert(gender.Value);
            GameSignals.SET_DELINQUENTS.Dispatch(
                new SetDelinquents(delinquencyType.Id, studentCount.Value, Option<int>.AsOption(genderData.Index)));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsCommaSeparated(studentCount.Value));

                return text.ToString();
            }
        }
    }
}
