namespace Game
{
    /// <summary>
    /// A subject taught at the school, named by its text id (also its translation term) and
    /// numbered by its place in ALL (its int id).
    /// </summary>
    public class Subject
    {
        public static readonly Subject LANGUAGE = new Subject("Language", 1);
        public static readonly Subject MATH = new Subject("Math", 2);
        public static readonly Subject SCIENCE = new Subject("Science", 3);
        public static readonly Subject ART = new Subject("Art", 4);
        public static readonly Subject HISTORY = new Subject("History", 5);
        public static readonly Subject PE = new Subject("PE", 6);

        public static readonly Subject[] ALL = { LANGUAGE, MATH, SCIENCE, ART, HISTORY, PE };

        public readonly string textId;

        /// <summary>
        /// The subject's number, from 1 in the order of ALL.
        /// </summary>
        public readonly int intId;

        private Subject(string textId, int intId)
        {
            this.textId = textId;
            this.intId = intId;
        }

        /// <summary>
        /// The subject with the int id; an unknown id asserts.
        /// </summary>
        public static Subject Convert(int intId)
        {
            Common.Assertion.Assert(intId >= 1 && intId <= ALL.Length, "Unknown subject: " + intId);
            return ALL[intId - 1];
        }

        /// <summary>
        /// The subject with the text id ("Math"); an unknown id asserts.
        /// </summary>
        public static Subject Convert(string textId)
        {
            for (int i = 0; i < ALL.Length; i++)
            {
                if (ALL[i].textId == textId)
                {
                    return ALL[i];
                }
            }
            Common.Assertion.Assert(false, "Unknown subject: " + textId);
            return null;
        }
    }
}
