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
        /// <summary>
        /// No gender yet: a character's before it is given one.
        /// </summary>
        public static readonly Gender NONE = new Gender("None", -1);

        private static readonly Gender[] ALL = { MALE, FEMALE };

        private Gender(string id, int index)
        {
            Id = id;
            Index = index;
        }

        public string Id { get; }

        public int Index { get; }

        public string LocalizedDescription => LocalizationCenter.GetTranslation(Id);

        /// <summary>
        /// Male or female, at even odds.
        /// </summary>
        public static Gender ResolveRandomGender()
        {
            return ALL[UnityEngine.Random.Range(0, ALL.Length)];
        }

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
