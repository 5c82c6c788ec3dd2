using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The school's last year-end evaluation: its rank and league, how its rank changed, each year
    /// level's exam results and the school's average exam score (a percentage) in each subject.
    /// </summary>
    public class EvaluationData
    {
        private readonly YearLevelResultsData[] yearLevelResults = new YearLevelResultsData[YearLevel.ALL.Length];
        private readonly Dictionary<int, int> subjectResults = new Dictionary<int, int>();

        public EvaluationData()
        {
            for (int i = 0; i < yearLevelResults.Length; i++)
            {
                yearLevelResults[i] = new YearLevelResultsData();
            }
        }

        public int SchoolRank { get; set; }

        public int LeagueIndex { get; set; }

        /// <summary>
        /// How many places the school rose at the last evaluation (negative when it fell).
        /// </summary>
        public int Change { get; set; }

        public bool RankWentDown => Change < 0;

        /// <summary>
        /// The results of the year level at the index (0 for the freshmen).
        /// </summary>
        public YearLevelResultsData GetYearLevelResultsData(int index)
        {
            return yearLevelResults[index];
        }

        public int GetSubjectResult(int subjectId)
        {
            return subjectResults.TryGetValue(subjectId, out int result) ? result : 0;
        }

        public void SetSubjectResult(int subjectId, int result)
        {
            subjectResults[subjectId] = result;
        }
    }
}
