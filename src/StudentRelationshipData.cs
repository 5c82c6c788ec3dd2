using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// The students' relationships' tuning (game variables) and state: how many lovestruck students
    /// of each year level may still get a crush today, today's break ups, the hours when students
    /// are looked at, and the last ten-minute segment looked at.
    /// </summary>
    public class StudentRelationshipData : AcademiaComponent
    {
        public static readonly IntGameVariable CRUSH_CONFESSION_THRESHOLD = new IntGameVariable("CrushConfessionThreshold");
        public static readonly IntGameVariable STUDENT_NUMBER_PER_YEAR_LEVEL_LOVESTRUCK_THRESHOLD = new IntGameVariable("StudentNumberPerYearLevelLovestruckThreshold");
        public static readonly FloatGameVariable LOVESTRUCK_EVENT_CHANCE = new FloatGameVariable("LovestruckEventChance");
        public static readonly FloatGameVariable SAME_SEX_CRUSH_CHANCE = new FloatGameVariable("SameSexCrushChance");
        public static readonly BoolGameVariable ALLOW_LOVE_TRIANGLES = new BoolGameVariable("AllowLoveTriangles");
        public static readonly FloatGameVariable BROKEN_HEART_HEAL_CHANCE = new FloatGameVariable("BrokenHeartHealChance");
        public static readonly FloatGameVariable CRUSH_CONFESSION_CHANCE = new FloatGameVariable("CrushConfessionChance");
        public static readonly FloatGameVariable CONFESSION_ACCEPTED_CHANCE = new FloatGameVariable("ConfessionAcceptedChance");
        private static readonly IntGameVariable PROCESSING_START_HOUR = new IntGameVariable("RelationshipProcessingStartHour");
        private static readonly IntGameVariable PROCESSING_END_HOUR = new IntGameVariable("RelationshipProcessingEndHour");

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(StudentRelationshipData));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(StudentRelationshipData));

        public static StudentRelationshipData Instance { get; private set; }

        /// <summary>
        /// The crushes that may still start today in each year level (freshmen first).
        /// </summary>
        public int[] YearLevelThresholds { get; } = new int[4];

        /// <summary>
        /// Whether the day's thresholds are in a known state (they are unknown while a game loads).
        /// </summary>
        public bool AreThresholdsResolved { get; private set; } = true;

        public static int BreakUpCount { get; private set; }

        [Persist(0)]
        public int LastSegment { get; set; }

        private void Awake()
        {
            Instance = this;
        }

        public void ResetThresholds()
        {
            System.Array.Clear(YearLevelThresholds, 0, YearLevelThresholds.Length);
            AreThresholdsResolved = true;
        }

        public static void AddBreakUp()
        {
            BreakUpCount++;
        }

        public static void ResetBreakUpCount()
        {
            BreakUpCount = 0;
        }

        public bool IsProcessingTime(int hour)
        {
            return PROCESSING_START_HOUR.Value <= hour && hour < PROCESSING_END_HOUR.Value;
        }

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
