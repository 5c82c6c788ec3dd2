/*
 * Holds one year level's transferee admissions: a reactive student count that observers can
 * subscribe to, a grant student count, and tuition and subsidy totals. The totals also include the
 * year level's existing students. The setter and Decrement clamp the count at zero.
 */
using Common;
using UniRx;

namespace Game
{
    public class TransfereeAdmissionEntry
    {
        private int yearLevel;
        private readonly ReactiveProperty<int> studentCount = new ReactiveProperty<int>(0);

        /// <summary>
        /// Indexed by YearLevel - 1, so TotalSubsidy needs a YearLevel from 1 to 4.
        /// </summary>
        private static readonly IntGameVariable[] SUBSIDIES =
        { 
            new IntGameVariable("FreshmenSubsidyPerStudent"), 
            new IntGameVariable("SophomoreSubsidyPerStudent"), 
            new IntGameVariable("JuniorSubsidyPerStudent"),
            new IntGameVariable("SeniorSubsidyPerStudent") 
        };

        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        [Persist]
        public int YearLevel
        {
            get => yearLevel;
            set => yearLevel = value;
        }

        [Persist(0)]
        public int StudentCount
        {
            get => studentCount.Value;
            set => studentCount.Value = value < 0 ? 0 : value;
        }

        public int OverallTotalTuition
        {
            get
            {
                var tuition = GameQueries.GET_TUITION.Execute(yearLevel);
                // Counts only the year level's existing students, while TotalTuition also adds the
                // transferees.
                return Game.YearLevel.Convert(YearLevel).StudentCount * tuition;
            }
        }

        /// <summary>
        /// The yearly subsidy is integer-divided into a daily amount before multiplying. For
        /// example, 3650 per year over 365 days gives 10, and 10 times (5 new + 20 existing) gives
        /// 250.
        /// </summary>
        public int TotalSubsidy =>
            (StudentCount + Game.YearLevel.Convert(YearLevel).StudentCount) * (SUBSIDIES[YearLevel - 1].Value /
            DAYS_PER_YEAR.Value);

        public int TotalTuition
        {
            get
            {
                var tuition = GameQueries.GET_TUITION.Execute(yearLevel);
                return (StudentCount + Game.YearLevel.Convert(YearLevel).StudentCount) * tuition;
            }
        }

        [Persist(0)]
        public int GrantStudents { get; set; }

        public void SubscribeToStudentCount(System.Action<int> observer)
        {
            // UniRx's ReactiveProperty sends its current value to a new subscriber at once, then
            // sends each later change.
            studentCount.Subscribe(observer);
        }

        public void Increment()
        {
            studentCount.Value++;
        }

        public void Decrement()
        {
            studentCount.Value = studentCount.Value - 1 < 0 ? 0 : studentCount.Value - 1;
        }

        public void ResetStudentCount()
        {
            studentCount.Value = 0;
            GrantStudents = 0;
        }
    }
}
