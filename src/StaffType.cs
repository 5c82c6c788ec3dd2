using Common;

namespace Game
{
    /// <summary>
    /// A kind of staff the school hires, by id, with what a year of such staff costs: the game
    /// variable "ID"YearlySalary (JanitorYearlySalary, ...).
    /// </summary>
    public class StaffType
    {
        public static readonly StaffType WORKER = new StaffType("Worker");
        public static readonly StaffType COOK = new StaffType("Cook");
        public static readonly StaffType JANITOR = new StaffType("Janitor");
        public static readonly StaffType NURSE = new StaffType("Nurse");
        public static readonly StaffType PRINCIPAL = new StaffType("Principal");
        public static readonly StaffType VICE_PRINCIPAL = new StaffType("VicePrincipal");
        public static readonly StaffType MONITOR = new StaffType("Monitor");
        public static readonly StaffType COUNSELOR = new StaffType("Counselor");
        public static readonly StaffType ACCOUNTANT = new StaffType("Accountant");
        public static readonly StaffType LAWYER = new StaffType("Lawyer");

        private static readonly StaffType[] ALL = { WORKER, COOK, JANITOR, NURSE, PRINCIPAL, VICE_PRINCIPAL, MONITOR, COUNSELOR, ACCOUNTANT, LAWYER };

        private readonly IntGameVariable yearlySalary;

        private StaffType(string id)
        {
            Id = id;
            yearlySalary = new IntGameVariable(id + "YearlySalary");
        }

        public string Id { get; }

        public int ScaledYearlySalary => yearlySalary.Value;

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
