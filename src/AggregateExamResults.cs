/*
 * Carries six per-subject averages as read-only floats, each set once by the constructor and
 * unchangeable afterwards.
 */
namespace Game
{
    /// <summary>
    /// A year's average exam score of the school in each subject.
    /// </summary>
    public readonly struct AggregateExamResults
    {
        public readonly float language;
        public readonly float math;
        public readonly float science;
        public readonly float art;
        public readonly float history;
        public readonly float pe;

        /// <summary>
        /// Arguments go in field order, language through pe; all six are floats, so two swapped
        /// subjects still compile and go unnoticed.
        /// </summary>
        public AggregateExamResults(float language, float math, float science, float art, float history, float pe)
        {
            this.language = language;
            this.math = math;
            this.science = science;
            this.art = art;
            this.history = history;
            this.pe = pe;
        }
    }
}
