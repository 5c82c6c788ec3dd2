/*
 * Immutable record of one year's scores in six subjects, which ExamResultsGraphHandler plots. Year
 * exposes the year field through IGraphData so GraphHandler can reject a second entry for the same
 * year.
 */
namespace Game
{
	public readonly struct ExamResultsGraphData : IGraphData
	{
		public readonly int year;
		public readonly float language;
		public readonly float math;
		public readonly float science;
		public readonly float art;
		public readonly float history;
		public readonly float pe;

		public ExamResultsGraphData(int year, float language, float math, float science, float art, float history,
			float pe)
		{
			this.year = year;
			this.language = language;
			this.math = math;
			this.science = science;
			this.art = art;
			this.history = history;
			this.pe = pe;
		}

		public int Year => year;
	}
}
