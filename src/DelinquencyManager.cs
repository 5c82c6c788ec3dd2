using System.Collections.Generic;
using Common;
using Common.Query;

namespace Game
{
    /// <summary>
    /// Counts the school's delinquents by type, as the delinquency report shows them, and fills the
    /// report's list of delinquent students. It answers how many delinquents the school has, and
    /// how many of them are in each group. It moves them between the groups, into detention only
    /// while the detention rooms have a free seat; a new delinquent joins its type's default group
    /// (which the delinquency group panel answers) on those terms, else it stays unassigned.
    /// </summary>
    public class DelinquencyManager : SignalHandlerAcademiaComponent
    {
        public static DelinquencyManager Instance { get; private set; }

        /// <summary>
        /// The group that new delinquents of a type join.
        /// </summary>
        public static readonly Query<DelinquencyType, DelinquencyGroupType> GET_DEFAULT_DELINQUENCY_GROUP_TYPE =
            new Query<DelinquencyType, DelinquencyGroupType>();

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
            GameQueries.GET_DELINQUENTS_GROUP_COUNT.RegisterProvider(groupTypeInt => CountInGroup(null, groupTypeInt));
            GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.RegisterProvider(request =>
                CountInGroup(DelinquencyType.Convert(request.delinquencyTypeId), request.groupTypeId));
            GameQueries.GET_DETENTION_SEAT_COUNT.RegisterProvider(_ => CountDetentionSeats());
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

        /// <summary>
        /// Puts a new delinquent in its type's default group, when that group has room.
        /// </summary>
        public void AssignDefaultGroup(Delinquency delinquency)
        {
            int groupTypeInt = GET_DEFAULT_DELINQUENCY_GROUP_TYPE.Execute(delinquency.Type).Id;
            delinquency.SetGroupType(HasRoom(groupTypeInt) ? groupTypeInt : DelinquencyGroupType.UNASSIGNED.Id);
        }

        /// <summary>
        /// Whether one more delinquent may join the group: detention while a detention seat is free,
        /// the others always (counselling waits for a counselor, which the panel warns of).
        /// </summary>
        private static bool HasRoom(int groupTypeInt)
        {
            return groupTypeInt != DelinquencyGroupType.DETENTION.Id || CountInGroup(null, groupTypeInt) < CountDetentionSeats();
        }

        /// <summary>
        /// The active delinquents in the group, of the type or (null) of every type.
        /// </summary>
        private static int CountInGroup(DelinquencyType type, int groupTypeInt)
        {
            int count = 0;
            foreach (Student student in AllStudents().ListEntries)
            {
                if (IsDelinquent(student) && student.Delinquency.GroupTypeInt == groupTypeInt && (type == null || student.Delinquency.Type == type))
                {
                    count++;
                }
            }
            return count;
        }

        private static int CountDetentionSeats()
        {
            int seats = 0;
            foreach (Classroom room in QueryManager.Query<GetAllClassrooms, IEnumerable<Classroom>>(GetAllClassrooms.INSTANCE))
            {
                if (room.IsDetentionRoom)
                {
                    seats += room.SlotCount;
                }
            }
            return seats;
        }

        private static void MoveDelinquents(DelinquencyType type, int fromGroupTypeInt, int toGroupTypeInt, int limit)
        {
            int moved = 0;
            foreach (Student student in AllStudents().ListEntries)
            {
                if (moved >= limit || !HasRoom(toGroupTypeInt))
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
