namespace Game
{
    /// <summary>
    /// What harms a student's health. The id doubles as the term of its name
    /// ("HealthDamageCause.Food").
    /// </summary>
    public class HealthDamageCause
    {
        public static readonly HealthDamageCause FOOD = new HealthDamageCause(0, "Food");
        public static readonly HealthDamageCause HYGIENE = new HealthDamageCause(1, "Hygiene");
        public static readonly HealthDamageCause BULLYING = new HealthDamageCause(2, "Bullying");

        public static readonly HealthDamageCause[] ALL = { FOOD, HYGIENE, BULLYING };

        private readonly string id;

        private HealthDamageCause(int intId, string id)
        {
            IntId = intId;
            this.id = id;
        }

        public int IntId { get; }

        /// <summary>
        /// The id of its satisfaction thoughts ("Satisfaction/Thought.Unhappy.HealthFood").
        /// </summary>
        public string SatisfactionString => "Health" + id;

        public static HealthDamageCause Convert(int intId)
        {
            Common.Assertion.Assert(intId >= 0 && intId < ALL.Length, "Unknown health damage cause " + intId);
            return ALL[intId];
        }

        public string LocalizedName => LocalizationCenter.GetTranslation("HealthDamageCause." + id);
    }

    /// <summary>
    /// The harm that one cause has done to a student's health.
    /// </summary>
    public class HealthDamage
    {
        public int Damage { get; set; }
    }
}
