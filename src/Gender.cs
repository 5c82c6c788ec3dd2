using Common;

namespace Game
{
    /// <summary>
    /// A character's gender. Its id doubles as the term of its description; its index is its
    /// place in ALL.
    /// </summary>
    public class Gender
    {
        public static readonly Gender MALE = new Gender("Male", 0);
        public static readonly Gender FEMALE = new Gender("Female", 1);
        /// <summary>
        /// Either gender, for what is open to both (a toilet for anyone); no character has it.
        /// </summary>
        public static readonly Gender ANY = new Gender("Any", 2);

        private static readonly Gender[] ALL = { MALE, FEMALE };

        private Gender(string id, int index)
        {
            Id = id;
            Index = index;
        }

        public string Id { get; }

        public int Index { get; }

        public string LocalizedDescription => LocalizationCenter.GetTranslation(Id);

        public static Gender Convert(string id)
        {
            foreach (Gender gender in ALL)
            {
                if (gender.Id == id)
                {
                    return gender;
                }
            }
            Assertion.Assert(false, "Unknown gender " + id);
            return null;
        }
    }
}
