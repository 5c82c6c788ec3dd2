namespace Game
{
    /// <summary>
    /// A subject taught at the school, named by its text id (also its translation term) and
    /// numbered by its place in ALL (its int id).
    /// </summary>
    public class Subject
    {
        public static readonly Subject LANGUAGE = new Subject(0, "Language");
        public static readonly Subject MATH = new Subject(1, "Math");
        public static readonly Subject SCIENCE = new Subject(2, "Science");
        public static readonly Subject ART = new Subject(3, "Art");
        public static readonly Subject HISTORY = new Subject(4, "History");
        public static readonly Subject PE = new Subject(5, "PE");

        public static readonly Subject[] ALL = { LANGUAGE, MATH, SCIENCE, ART, HISTORY, PE };

        public readonly int intId;

        public readonly string textId;

        private Subject(int intId, string textId)
        {
            this.intId = intId;
            this.textId = textId;
        }

        /// <summary>
        /// The subject with the int id; an unknown id asserts.
        /// </summary>
        public static Subject Convert(int intId)
        {
            Common.Assertion.Assert(intId >= 0 && intId < ALL.Length, "Unknown subject: " + intId);
            return ALL[intId];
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
