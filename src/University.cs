using Common;

namespace Game
{
    /// <summary>
    /// The elite university of a subject, which the best graduates in that subject pass into. It
    /// goes by its subject's text id ("Math"), which is also its icon's id; its name is the term
    /// "University/" and that id.
    /// </summary>
    public class University
    {
        private static readonly University[] ALL =
        {
            new University(0, Subject.LANGUAGE),
            new University(1, Subject.MATH),
            new University(2, Subject.SCIENCE),
            new University(3, Subject.ART),
            new University(4, Subject.HISTORY),
            new University(5, Subject.PE),
        };

        private readonly Subject subject;

        private University(int intId, Subject subject)
        {
            IntId = intId;
            this.subject = subject;
        }

        public int IntId { get; }

        public string TextId => subject.textId;

        public string UniversityName => LocalizationCenter.GetTranslation("University/" + TextId);

        /// <summary>
        /// The university of the subject with the text id; an unknown id asserts.
        /// </summary>
        public static University Convert(string subjectTextId)
        {
            for (int i = 0; i < ALL.Length; i++)
            {
                if (ALL[i].TextId == subjectTextId)
                {
                    return ALL[i];
                }
            }
            Assertion.Assert(false, "No university for the subject " + subjectTextId);
            return null;
        }
    }
}
