using Common;

namespace Game
{
    /// <summary>
    /// The four year levels of the school, numbered 1 to 4. The id doubles as the term of its
    /// description.
    /// </summary>
    public class YearLevel
    {
        public static readonly YearLevel FRESHMEN = new YearLevel("Freshmen");
        public static readonly YearLevel SOPHOMORE = new YearLevel("Sophomore");
        public static readonly YearLevel JUNIOR = new YearLevel("Junior");
        public static readonly YearLevel SENIOR = new YearLevel("Senior");

        private static readonly YearLevel[] ALL = { FRESHMEN, SOPHOMORE, JUNIOR, SENIOR };

        private readonly string id;

        private YearLevel(string id)
        {
            this.id = id;
        }

        public string LocalizedDescription => LocalizationCenter.GetTranslation(id);

        public static YearLevel Convert(int level)
        {
            Assertion.Assert(level >= 1 && level <= ALL.Length, "Year level must be 1 to 4: " + level);
            return ALL[level - 1];
        }
    }

    public readonly struct YearLevelAndSubject
    {
        public readonly int yearLevel;
        public readonly string subject;

        public YearLevelAndSubject(int yearLevel, string subject)
        {
            this.yearLevel = yearLevel;
            this.subject = subject;
        }
    }
}
