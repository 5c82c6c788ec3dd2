using Common;

namespace Game
{
    /// <summary>
    /// A kind of staff the school hires, by id, with what a year of such staff costs: the game
    /// variable "ID"YearlySalary (JanitorYearlySalary, ...), paid at the hire, and a day's share
    /// of it paid each day. The kinds whose owner is in the game count their staff through the
    /// owner's query.
    /// </summary>
    public class StaffType
    {
        public static readonly StaffType WORKER = new StaffType("Worker");
        public static readonly StaffType COOK = new StaffType("Cook");
        public static readonly StaffType JANITOR = new StaffType("Janitor");
        public static readonly StaffType NURSE = new StaffType("Nurse", GameQueries.GET_NURSE_COUNT);
        public static readonly StaffType PRINCIPAL = new StaffType("Principal", GameQueries.GET_PRINCIPAL_COUNT);
        public static readonly StaffType VICE_PRINCIPAL = new StaffType("VicePrincipal", GameQueries.GET_VICE_PRINCIPAL_COUNT);
        public static readonly StaffType MONITOR = new StaffType("Monitor");
        public static readonly StaffType COUNSELOR = new StaffType("Counselor");
        public static readonly StaffType ACCOUNTANT = new StaffType("Accountant", GameQueries.GET_ACCOUNTANT_COUNT);
        public static readonly StaffType LAWYER = new StaffType("Lawyer", GameQueries.GET_LAWYER_COUNT);

        private static readonly StaffType[] ALL = { WORKER, COOK, JANITOR, NURSE, PRINCIPAL, VICE_PRINCIPAL, MONITOR, COUNSELOR, ACCOUNTANT, LAWYER };

        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        private readonly IntGameVariable yearlySalary;
        private readonly Query<object, int> countQuery;

        private StaffType(string id, Query<object, int> countQuery = null)
        {
            Id = id;
            yearlySalary = new IntGameVariable(id + "YearlySalary");
            this.countQuery = countQuery;
        }

        public string Id { get; }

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
