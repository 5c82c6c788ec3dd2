using Common;

namespace Game
{
    /// <summary>
    /// The groups that the school puts its delinquents in: none chosen yet, left free, sent to
    /// detention or to counselling. The description is its term.
    /// </summary>
    public class DelinquencyGroupType
    {
        public static readonly DelinquencyGroupType UNASSIGNED = new DelinquencyGroupType(0, "Unassigned");
        public static readonly DelinquencyGroupType FREE = new DelinquencyGroupType(1, "Free");
        public static readonly DelinquencyGroupType DETENTION = new DelinquencyGroupType(2, "Detention");
        public static readonly DelinquencyGroupType COUNSELING = new DelinquencyGroupType(3, "Counseling");

        private static readonly DelinquencyGroupType[] ALL = { UNASSIGNED, FREE, DETENTION, COUNSELING };

        private DelinquencyGroupType(int id, string description)
        {
            Id = id;
            Description = description;
        }

        public int Id { get; }

        public string Description { get; }

        public string LocalizedDescription => LocalizationCenter.GetTranslation(Description);

        public static DelinquencyGroupType Convert(int id)
        {
            Assertion.Assert(id >= 0 && id < ALL.Length, "Unknown delinquency group " + id);
            return ALL[id];
        }
    }
}
