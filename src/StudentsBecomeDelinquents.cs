/*
 * Base for effects that turn a number of students into one kind of delinquent. Each subclass fixes
 * the delinquency type and label template in its constructor. Apply dispatches SET_DELINQUENTS
 * with the type's id and studentCount, and Text shows the comma-separated count.
 */
using Common;

namespace Game {
    [Group("Game.Delinquency")]
    public abstract class StudentsBecomeDelinquents : AcademiaEventEffect {
        public NamedInt studentCount { get; set; }
        private readonly DelinquencyType delinquencyType;

        readonly LocalizedFormattedText text;

        protected StudentsBecomeDelinquents(DelinquencyType delinquencyType, string labelBaseTextId) : base("Student",
            EventThemes.NORMAL_TEXT_COLOR)
        {
            // A subclass may not pass NONE as its type.
            Assertion.Assert(delinquencyType != DelinquencyType.NONE);
            this.delinquencyType = delinquencyType;
            text = new LocalizedFormattedText(labelBaseTextId, 1);
        }

        public override void Apply()
        {
            GameSignals.SET_DELINQUENTS.Dispatch(new SetDelinquents(delinquencyType.Id, studentCount.Value));
        }

        public override string Text {
            get {
                text.SetParameter(0, TextUtils.AsCommaSeparated(studentCount.Value));

                return text.ToString();
            }
        }
    }
}
