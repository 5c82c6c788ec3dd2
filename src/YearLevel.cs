using Common;

namespace Game
{
    /// <summary>
    /// The four year levels of the school, numbered 1 to 4. The id doubles as the term of its
    /// description. A level's students are counted by the students' manager, its seats by the
    /// classrooms' manager.
    /// </summary>
    public class YearLevel
    {
        public static readonly YearLevel FRESHMEN = new YearLevel(1, "Freshmen");
        public static readonly YearLevel SOPHOMORE = new YearLevel(2, "Sophomore");
        public static readonly YearLevel JUNIOR = new YearLevel(3, "Junior");
        public static readonly YearLevel SENIOR = new YearLevel(4, "Senior");

        public static readonly YearLevel[] ALL = { FRESHMEN, SOPHOMORE, JUNIOR, SENIOR };

        private readonly string id;

        private YearLevel(int level, string id)
        {
            Level = level;
            this.id = id;
        }

        public int Level { get; }

        public string TextId => id;

        public string LocalizedDescription => LocalizationCenter.GetTranslation(id);

        /// <summary>
        /// The level's students on the lot, those who are leaving included.
        /// </summary>
        public int StudentCount => StudentManager.GetStudentCountInYearLevel(Level);

        /// <summary>
        /// The seats of the level's usable classrooms.
        /// </summary>
        public int SeatCount => ClassroomManager.GetSeatCount(Level);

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

    public readonly struct YearLevelAndHour
    {
        public readonly int yearLevel;
        public readonly int hour;

        public YearLevelAndHour(int yearLevel, int hour)
        {
            this.yearLevel = yearLevel;
            this.hour = hour;
        }
    }
}
