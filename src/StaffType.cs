using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// A kind of staff the school hires, by id, with what a year of such staff costs: the game
    /// variable "ID"YearlySalary (JanitorYearlySalary, ...), paid at the hire, and a day's share
    /// of it paid each day. The kinds whose owner is in the game count their staff through the
    /// owner's query. Each kind is hired through its hire signal, and all but the principals are
    /// removed at random, so many at a time, through its remove signal.
    /// </summary>
    public class StaffType
    {
        public static readonly StaffType WORKER = new StaffType("Worker", GameSignals.HIRE_WORKER, GameSignals.REMOVE_RANDOM_WORKERS, GameQueries.GET_WORKER_COUNT);
        public static readonly StaffType COOK = new StaffType("Cook", GameSignals.HIRE_COOK, GameSignals.REMOVE_RANDOM_COOKS, GameQueries.GET_COOK_COUNT);
        public static readonly StaffType JANITOR = new StaffType("Janitor", GameSignals.HIRE_JANITOR, GameSignals.REMOVE_RANDOM_JANITORS, GameQueries.GET_JANITOR_COUNT);
        public static readonly StaffType NURSE = new StaffType("Nurse", GameSignals.HIRE_NURSE, GameSignals.REMOVE_RANDOM_NURSES, GameQueries.GET_NURSE_COUNT);
        public static readonly StaffType PRINCIPAL = new StaffType("Principal", GameSignals.HIRE_PRINCIPAL, null, GameQueries.GET_PRINCIPAL_COUNT);
        public static readonly StaffType VICE_PRINCIPAL = new StaffType("VicePrincipal", GameSignals.HIRE_PRINCIPAL, null, GameQueries.GET_VICE_PRINCIPAL_COUNT);
        public static readonly StaffType MONITOR = new StaffType("Monitor", GameSignals.HIRE_MONITOR, GameSignals.REMOVE_RANDOM_MONITORS, GameQueries.GET_MONITOR_COUNT);
        public static readonly StaffType COUNSELOR = new StaffType("Counselor", GameSignals.HIRE_COUNSELOR, GameSignals.REMOVE_RANDOM_COUNSELORS, GameQueries.GET_COUNSELOR_COUNT);
        public static readonly StaffType ACCOUNTANT = new StaffType("Accountant", GameSignals.HIRE_ACCOUNTANT, GameSignals.REMOVE_RANDOM_ACCOUNTANTS, GameQueries.GET_ACCOUNTANT_COUNT);
        public static readonly StaffType LAWYER = new StaffType("Lawyer", GameSignals.HIRE_LAWYER, GameSignals.REMOVE_RANDOM_LAWYERS, GameQueries.GET_LAWYER_COUNT);

        private static readonly StaffType[] ALL = { WORKER, COOK, JANITOR, NURSE, PRINCIPAL, VICE_PRINCIPAL, MONITOR, COUNSELOR, ACCOUNTANT, LAWYER };

        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        private readonly IntGameVariable yearlySalary;
        private readonly Query<object, int> countQuery;

        private StaffType(string id, Signal hireSignal, TypedSignal<int> removeRandomSignal, Query<object, int> countQuery = null)
        {
            Id = id;
            HireSignal = hireSignal;
            RemoveRandomSignal = removeRandomSignal;
            yearlySalary = new IntGameVariable(id + "YearlySalary");
            this.countQuery = countQuery;
        }

        public string Id { get; }

        /// <summary>
        /// The id doubles as the term of the kind's name.
        /// </summary>
        public string LocalizedTypeName => LocalizationCenter.GetTranslation(Id);

        public Signal HireSignal { get; }

        /// <summary>
        /// How many of them the school has, answered by their owner; null for the kinds that no
        /// one counts.
        /// </summary>
        public Query<object, int> CountQuery => countQuery;

        /// <summary>
        /// Carries how many to remove; null for the principals, who are not removed at random.
        /// </summary>
        public TypedSignal<int> RemoveRandomSignal { get; }

        public int ScaledYearlySalary => yearlySalary.Value;

        /// <summary>
        /// A day's share of the yearly salary, what each of them is paid a day.
        /// </summary>
        public int DailySalary => ScaledYearlySalary / DAYS_PER_YEAR.Value;

        /// <summary>
        /// How many of them the school has. Only the kinds that someone in the game hires are
        /// counted; asking another kind asserts.
        /// </summary>
        public int Count
        {
            get
            {
                Assertion.AssertNotNull(countQuery, "No one hires the staff " + Id);
                return countQuery.Execute();
            }
        }

        /// <summary>
        /// What the school pays a day for the staff of the kinds that someone in the game hires.
        /// </summary>
        public static int TotalDailySalaries
        {
            get
            {
                int total = 0;
                foreach (StaffType type in ALL)
                {
                    if (type.countQuery != null)
                    {
                        total += type.Count * type.DailySalary;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// How many staff of the kinds that someone in the game hires the school has.
        /// </summary>
        public static int TotalCount
        {
            get
            {
                int total = 0;
                foreach (StaffType type in ALL)
                {
                    if (type.countQuery != null)
                    {
                        total += type.Count;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// The staff type of the id; an id that no staff type has asserts.
        /// </summary>
        public static StaffType ConvertFromId(string id)
        {
            bool found = TryConvertFromId(id, out StaffType staffType);
            Assertion.Assert(found, "Unknown staff type " + id);
            return staffType;
        }

        /// <summary>
        /// False, with no type, for an id that no staff type has.
        /// </summary>
        public static bool TryConvertFromId(string id, out StaffType staffType)
        {
            foreach (StaffType type in ALL)
            {
                if (type.Id == id)
                {
                    staffType = type;
                    return true;
                }
            }
            staffType = null;
            return false;
        }
    }
}
