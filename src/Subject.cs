namespace Game
{
    /// <summary>
    /// A subject taught at the school, named by its text id (also its translation term).
    /// </summary>
    public class Subject
    {
        public static readonly Subject LANGUAGE = new Subject("Language");
        public static readonly Subject MATH = new Subject("Math");
        public static readonly Subject SCIENCE = new Subject("Science");
        public static readonly Subject ART = new Subject("Art");
        public static readonly Subject HISTORY = new Subject("History");
        public static readonly Subject PE = new Subject("PE");

        public static readonly Subject[] ALL = { LANGUAGE, MATH, SCIENCE, ART, HISTORY, PE };

        public readonly string textId;

        private Subject(string textId)
        {
            this.textId = textId;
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
