/*
 * Keeps the evaluation state (evaluationData, passingRate, graduatePedigree) that the year-end
 * handler rewrites and the save round-trips, while cleanliness and delinquency are read live from
 * the mess and delinquent queries each time they are asked for. Awake registers the grade queries,
 * and Start then takes the school's rank and league from the ranking before any year has ended. At
 * YEAR_CHANGED the exams must run before the ranking is updated, because the overall points fed to
 * it use the new passing rate and pedigree. Load resets everything and calls Start again, after
 * which Deserialize overwrites the fields with the saved values.
 */
using System;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The school's evaluation. Its four grades are scores from 0 to 100 read as letters (A from
    /// 90, B from 80, C from 70, D from 60, else F): cleanliness and delinquency fall with the mess
    /// (dirt, litter and waste) and the delinquents per student in school; the passing rate and
    /// the graduate pedigree are the shares of the students and of the seniors who passed the last
    /// exams. The overall grade points are their average. At each year's end (YEAR_CHANGED) the
    /// students in school sit the exams (one passes with an average score of ExamPassingScore
    /// over the subjects, a subject's score being its learning points, at most 100), each year
    /// level's results and the subjects' average scores are kept, and the ranking
    /// (SchoolRankHandler) ranks the school by its overall grade points.
    /// </summary>
    public class EvaluationPanelHandler : SignalHandlerAcademiaComponent
    {
        private static readonly IntGameVariable PASSING_SCORE = new IntGameVariable("ExamPassingScore");
        /// <summary>
        /// LETTERS and LETTER_MIN_POINTS are parallel and descending. The final 0 ends Letter's
        /// search for any score from 0 up.
        /// </summary>
        private static readonly string[] LETTERS = { "A", "B", "C", "D", "F" };
        private static readonly int[] LETTER_MIN_POINTS = { 90, 80, 70, 60, 0 };
        private const int MAX_SCORE = 100;
        private const string RANKING = "SchoolRankingHandler";

        /// <summary>
        /// Rows are year-level indices (0 freshmen to 3 seniors) and columns are the expelled and
        /// dropped-out counts. TakeExams indexes a row for each year level, so there must be one
        /// row per entry of YearLevel.ALL.
        /// </summary>
        private static readonly Query<object, int>[][] LEFT_COUNTS =
        {
            new[] { GameQueries.GET_EXPELLED_FRESHMEN_COUNT, GameQueries.GET_DROPPED_OUT_FRESHMEN_COUNT },
            new[] { GameQueries.GET_EXPELLED_SOPHOMORE_COUNT, GameQueries.GET_DROPPED_OUT_SOPHOMORE_COUNT },
            new[] { GameQueries.GET_EXPELLED_JUNIOR_COUNT, GameQueries.GET_DROPPED_OUT_JUNIOR_COUNT },
            new[] { GameQueries.GET_EXPELLED_SENIOR_COUNT, GameQueries.GET_DROPPED_OUT_SENIOR_COUNT },
        };

        /// <summary>
        /// Load replaces this object, so a reference taken from EvaluationData before a load no
        /// longer reflects the loaded values.
        /// </summary>
        private EvaluationData evaluationData = new EvaluationData();
        private int passingRate;
        private int graduatePedigree;
        /// <summary>
        /// A snapshot made only by UpdateOverallGrade and shown on the final label. It is not saved
        /// and is not the value given to the ranking.
        /// </summary>
        private int overallGradePoints;

        public EvaluationData EvaluationData => evaluationData;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.YEAR_CHANGED, OnYearEnded);
            // Cleanliness and delinquency are recomputed at each query, while passing rate and
            // pedigree stay as the last exams left them.
            GameQueries.GET_CLEANLINESS_LETTER_GRADE.RegisterProvider(_ => Letter(CleanlinessScore));
            GameQueries.GET_DELINQUENCY_LETTER_GRADE.RegisterProvider(_ => Letter(DelinquencyScore));
            GameQueries.GET_PASSING_RATE_LETTER_GRADE.RegisterProvider(_ => Letter(passingRate));
            GameQueries.GET_GRADUATE_PEDIGREE_LETTER_GRADE.RegisterProvider(_ => Letter(graduatePedigree));
            GameQueries.GET_OVERALL_GRADE_POINTS.RegisterProvider(_ => OverallGradePoints);
            // Maps a letter to its lowest points, e.g. "C" gives 70.
            GameQueries.GET_OVERALL_GRADE_MIN_RANGE.RegisterProvider(letter => LETTER_MIN_POINTS[Array.IndexOf(LETTERS, letter)]);
        }

        private void Start()
        {
            // The ranking may already hold a rank at this point, so the evaluation shows it before
            // the first year ends.
            SchoolRankHandler ranking = UnityUtils.GetRequiredComponent<SchoolRankHandler>(RANKING);
            evaluationData.SchoolRank = ranking.PlayerRank;
            evaluationData.LeagueIndex = ranking.GetLeagueIndex(ranking.PlayerRank);
        }

        private static int CleanlinessScore => PerStudentScore(GameQueries.GET_DIRT_COUNT.Execute() + GameQueries.GET_LITTER_COUNT.Execute()
            + GameQueries.GET_PEE_COUNT.Execute() + GameQueries.GET_FECES_COUNT.Execute()
            + GameQueries.GET_CIGARETTE_BUTT_COUNT.Execute() + GameQueries.GET_FOOD_WASTE_COUNT.Execute());

        private static int DelinquencyScore => PerStudentScore(GameQueries.GET_DELINQUENTS_COUNT.Execute());

        /// <summary>
        /// Integer division truncates, e.g. 90, 85, 70 and 60 sum to 305, which gives 76.
        /// </summary>
        private int OverallGradePoints => (CleanlinessScore + DelinquencyScore + passingRate + graduatePedigree) / 4;

        /// <summary>
        /// 100 less a point for each hundredth of the students in school that the count makes.
        /// </summary>
        private static int PerStudentScore(int count)
        {
            // E.g. 30 mess items among 200 students give 100 − 3000/200 = 85, and 300 items give
            // −50, clamped to 0. Max(1, …) avoids dividing by zero when no students are in school.
            return Mathf.Clamp(MAX_SCORE - MAX_SCORE * count / Mathf.Max(1, GameQueries.GET_STUDENT_COUNT.Execute()), 0, MAX_SCORE);
        }

        private static string Letter(int score)
        {
            int i = 0;
            // E.g. 85 fails the 90 threshold and stops at 80, giving "B".
            while (score < LETTER_MIN_POINTS[i])
            {
                i++;
            }
            return LETTERS[i];
        }

        public void UpdateOverallGrade()
        {
            overallGradePoints = OverallGradePoints;
        }

        /// <summary>
        /// The four grades and the overall one (as UpdateOverallGrade last found it), a passing
        /// grade (A to C) in green and a failing one in red.
        /// </summary>
        public void UpdateEvaluationLabels(Text passingRateLabel, Text cleanlinessLabel, Text delinquencyLabel, Text graduatePedigreeLabel, Text finalLabel)
        {
            SetGrade(passingRateLabel, passingRate);
            SetGrade(cleanlinessLabel, CleanlinessScore);
            SetGrade(delinquencyLabel, DelinquencyScore);
            SetGrade(graduatePedigreeLabel, graduatePedigree);
            // Every other label is computed live, but this one shows the snapshot from
            // UpdateOverallGrade.
            SetGrade(finalLabel, overallGradePoints);
        }

        private static void SetGrade(Text label, int score)
        {
            label.text = Letter(score);
            // LETTER_MIN_POINTS[2] is 70, the C threshold, so 70 is green and 69 is red.
            label.color = score >= LETTER_MIN_POINTS[2] ? Color.green : Color.red;
        }

        private void OnYearEnded(ISignalParameters parameters)
        {
            TakeExams();
            SchoolRankHandler ranking = UnityUtils.GetRequiredComponent<SchoolRankHandler>(RANKING);
            // TakeExams must run first so the passing rate and pedigree in OverallGradePoints come
            // from this year.
            ranking.UpdateRanks(OverallGradePoints);
            // Computed before SchoolRank is overwritten: moving from rank 12 to 9 gives +3.
            evaluationData.Change = evaluationData.SchoolRank - ranking.PlayerRank;
            evaluationData.SchoolRank = ranking.PlayerRank;
            evaluationData.LeagueIndex = ranking.GetLeagueIndex(ranking.PlayerRank);
            GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED.Dispatch(new SchoolAndRivalRanksParameter(ranking.PlayerRank, GameQueries.GET_RIVAL_SCHOOL_RANK.Execute()));
        }

        private void TakeExams()
        {
            var passed = new int[YearLevel.ALL.Length];
            var failed = new int[YearLevel.ALL.Length];
            var subjectTotals = new float[Subject.ALL.Length];
            int examined = 0;
            // Every student the query lists is seen, but only those still in school and not
            // graduated sit the exams.
            foreach (Student student in QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").ListEntries)
            {
                if (student.LeavingComponent.LeftSchool || student.Graduated)
                {
                    continue;
                }
                float total = 0;
                foreach (SubjectLearningData learning in student.SubjectLearning.Subjects)
                {
                    // Points above 100 count as 100, so excess learning in one subject cannot make
                    // up for another.
                    float score = Mathf.Min(MAX_SCORE, learning.Points);
                    // Subject ids start at 1, so id − 1 is the slot in subjectTotals.
                    subjectTotals[Subject.Convert(learning.Subject).intId - 1] += score;
                    total += score;
                }
                examined++;
                // The total is divided by the number of all subjects, so a subject missing from
                // the student's learning counts as zero.
                if (total / Subject.ALL.Length >= PASSING_SCORE.Value)
                {
                    // Year levels start at 1, so level − 1 indexes the per-level arrays.
                    passed[student.YearLevel - 1]++;
                }
                else
                {
                    failed[student.YearLevel - 1]++;
                }
            }

            int left = 0;
            for (int i = 0; i < passed.Length; i++)
            {
                YearLevelResultsData results = evaluationData.GetYearLevelResultsData(i);
                results.PassCount = passed[i];
                results.FailedCount = failed[i];
                // Sums the expelled and dropped-out counts for the level as the queries report
                // them now.
                results.StudentsWhoLeftCount = LEFT_COUNTS[i][0].Execute() + LEFT_COUNTS[i][1].Execute();
                left += results.StudentsWhoLeftCount;
            }
            var averages = new float[subjectTotals.Length];
            for (int i = 0; i < averages.Length; i++)
            {
                // With nobody examined, every average is 0 instead of a division by zero.
                averages[i] = examined == 0 ? 0 : subjectTotals[i] / examined;
                // Stored rounded under id i + 1, matching the slot used above.
                evaluationData.SetSubjectResult(i + 1, Mathf.RoundToInt(averages[i]));
            }
            int passedCount = 0;
            Array.ForEach(passed, count => passedCount += count);
            // E.g. 45 of 60 examined gives 4500/60 = 75.
            passingRate = MAX_SCORE * passedCount / Mathf.Max(1, examined);
            int seniors = YearLevel.SENIOR.Level - 1;
            // The share of examined seniors who passed, 0 when no senior sat the exams.
            graduatePedigree = MAX_SCORE * passed[seniors] / Mathf.Max(1, passed[seniors] + failed[seniors]);

            GameSignals.EXAM_RESULTS_COUNTS_PROCESSING_DONE.Dispatch(new ExamResultsParameters(passedCount, examined - passedCount, left));
            // Passes the first six subject averages, in the order of Subject.ALL.
            GameSignals.AGGREGATE_EXAM_RESULTS_COMPUTED.Dispatch(new AggregateExamResults(averages[0], averages[1], averages[2], averages[3], averages[4], averages[5]));
        }

        /// <summary>
        /// A load begins from a new school's evaluation, with no exams taken, at the rank the
        /// ranking (loaded before it) gives; a save's replaces it.
        /// </summary>
        public override void Load()
        {
            evaluationData = new EvaluationData();
            passingRate = 0;
            graduatePedigree = 0;
            // Re-reads the rank and league from the ranking into the new EvaluationData.
            Start();
        }

        public override void Serialize(XmlWriter writer)
        {
            // The scalar fields are written as attributes of the current element, then one
            // YearLevel element per level in index order, then one Subject element per subject.
            writer.WriteAttributeString("Rank", evaluationData.SchoolRank.ToString());
            writer.WriteAttributeString("League", evaluationData.LeagueIndex.ToString());
            writer.WriteAttributeString("Change", evaluationData.Change.ToString());
            writer.WriteAttributeString("PassingRate", passingRate.ToString());
            writer.WriteAttributeString("GraduatePedigree", graduatePedigree.ToString());
            for (int i = 0; i < YearLevel.ALL.Length; i++)
            {
                YearLevelResultsData results = evaluationData.GetYearLevelResultsData(i);
                writer.WriteStartElement("YearLevel");
                writer.WriteAttributeString("Passed", results.PassCount.ToString());
                writer.WriteAttributeString("Failed", results.FailedCount.ToString());
                writer.WriteAttributeString("Left", results.StudentsWhoLeftCount.ToString());
                writer.WriteEndElement();
            }
            foreach (Subject subject in Subject.ALL)
            {
                writer.WriteStartElement("Subject");
                writer.WriteAttributeString("Id", subject.intId.ToString());
                writer.WriteAttributeString("Result", evaluationData.GetSubjectResult(subject.intId).ToString());
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            evaluationData.SchoolRank = node.GetAttributeAsInt("Rank");
            evaluationData.LeagueIndex = node.GetAttributeAsInt("League");
            evaluationData.Change = node.GetAttributeAsInt("Change");
            passingRate = node.GetAttributeAsInt("PassingRate");
            graduatePedigree = node.GetAttributeAsInt("GraduatePedigree");
            // YearLevel elements carry no index, so their order in the save decides which level
            // each one fills.
            int level = 0;
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == "YearLevel")
                {
                    YearLevelResultsData results = evaluationData.GetYearLevelResultsData(level++);
                    results.PassCount = child.GetAttributeAsInt("Passed");
                    results.FailedCount = child.GetAttributeAsInt("Failed");
                    results.StudentsWhoLeftCount = child.GetAttributeAsInt("Left");
                }
                else if (child.TagName == "Subject")
                {
                    evaluationData.SetSubjectResult(child.GetAttributeAsInt("Id"), child.GetAttributeAsInt("Result"));
                }
            }
        }
    }
}
