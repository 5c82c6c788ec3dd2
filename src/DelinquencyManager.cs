using Common;
using Common.Query;

namespace Game
{
    /// <summary>
    /// Counts the school's delinquents by type, as the delinquency report shows them, and fills the
    /// report's list of delinquent students. It answers how many delinquents the school has.
    /// </summary>
    public class DelinquencyManager : SignalHandlerAcademiaComponent
    {
        public static DelinquencyManager Instance { get; private set; }

        private readonly int[] counts = new int[DelinquencyType.ALL.Length + 1];

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            GameQueries.GET_DELINQUENTS_COUNT.RegisterProvider(_ =>
            {
                ResolveCounts();
                return GetTotalCount();
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Counts the active delinquents still in school again, for GetCount and GetTotalCount.
        /// </summary>
        public void ResolveCounts()
        {
            System.Array.Clear(counts, 0, counts.Length);
            foreach (Student student in AllStudents().ListEntries)
            {
                if (IsDelinquent(student))
                {
                    counts[student.Delinquency.DelinquencyTypeInt]++;
                }
            }
        }

        public int GetCount(DelinquencyType type)
        {
            return counts[type.Id];
        }

        public int GetTotalCount()
        {
            int total = 0;
            foreach (DelinquencyType type in DelinquencyType.ALL)
            {
                total += counts[type.Id];
            }
            return total;
        }

        /// <summary>
        /// Moves one delinquent of the type from one group to another (by DelinquencyGroupType
        /// ids); nothing moves when that group holds none of the type.
        /// </summary>
        public void SetSingleDelinquencyGroupType(DelinquencyType type, int fromGroupTypeInt, int toGroupTypeInt)
        {
            MoveDelinquents(type, fromGroupTypeInt, toGroupTypeInt, 1);
        }

        /// <summary>
        /// Moves every delinquent of the type in one group to another.
        /// </summary>
        public void SetAllDelinquencyGroupType(DelinquencyType type, int fromGroupTypeInt, int toGroupTypeInt)
        {
            MoveDelinquents(type, fromGroupTypeInt, toGroupTypeInt, int.MaxValue);
        }

        private static void MoveDelinquents(DelinquencyType type, int fromGroupTypeInt, int toGroupTypeInt, int limit)
        {
            int moved = 0;
            foreach (Student student in AllStudents().ListEntries)
            {
                if (moved >= limit)
                {
                    return;
                }
                Delinquency delinquency = student.Delinquency;
                if (IsDelinquent(student) && delinquency.Type == type && delinquency.GroupTypeInt == fromGroupTypeInt)
                {
                    delinquency.SetGroupType(toGroupTypeInt);
                    moved++;
                }
            }
        }

        /// <summary>
        /// Adds each delinquent to the report's list (ADD_STUDENT_TO_DELINQUENT_LIST).
        /// </summary>
        public void UpdateDelinquentReport()
        {
            foreach (Student student in AllStudents().ListEntries)
            {
                if (IsDelinquent(student))
                {
                    GameSignals.ADD_STUDENT_TO_DELINQUENT_LIST.Dispatch(new CharacterParameter(student.gameObject));
                }
            }
        }

        private static bool IsDelinquent(Student student)
        {
            return student.Delinquency.Active && !student.LeavingComponent.LeftSchool;
        }

        private static ListDictionary<int, Student> AllStudents()
        {
            return QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents");
        }
    }
}
