using Common;

namespace Game
{
    /// <summary>
    /// A teacher's degree, from 1 (a bachelor's) to 5. A higher degree knows more of each subject,
    /// adds a bonus to the teacher's abilities and asks a higher salary. The id doubles as the
    /// term of its description; its chance is how often a candidate has it, out of 100.
    /// </summary>
    public class TeacherDegree
    {
        public static readonly TeacherDegree BACHELOR = new TeacherDegree(1, "Degrees/Bachelor", 45);
        public static readonly TeacherDegree MASTER = new TeacherDegree(2, "Degrees/Master", 30);
        public static readonly TeacherDegree DOCTORATE = new TeacherDegree(3, "Degrees/Doctorate", 15);
        public static readonly TeacherDegree PROFESSOR = new TeacherDegree(4, "Degrees/Professor", 7);
        public static readonly TeacherDegree EMERITUS = new TeacherDegree(5, "Degrees/Emeritus", 3);

        public static readonly TeacherDegree[] ALL = { BACHELOR, MASTER, DOCTORATE, PROFESSOR, EMERITUS };

        private static readonly IntGameVariable ABILITY_BONUS_PER_DEGREE = new IntGameVariable("TeacherAbilityBonusPerDegree");

        private readonly string id;
        private readonly int chance;

        private TeacherDegree(int intValue, string id, int chance)
        {
            IntValue = intValue;
            this.id = id;
            this.chance = chance;
        }

        public int IntValue { get; }

        public string LocalizedDescription => LocalizationCenter.GetTranslation(id);

        /// <summary>
        /// What it adds to each of the teacher's abilities: nothing for a bachelor's, more for each
        /// degree above.
        /// </summary>
        public int AbilityBonus => (IntValue - 1) * ABILITY_BONUS_PER_DEGREE.Value;

        public static TeacherDegree Convert(int intValue)
        {
            Assertion.Assert(intValue >= 1 && intValue <= ALL.Length, "Degree must be 1 to 5: " + intValue);
            return ALL[intValue - 1];
        }

        /// <summary>
        /// A degree picked by the degrees' chances.
        /// </summary>
        public static TeacherDegree ResolveRandom()
        {
            int roll = UnityEngine.Random.Range(0, 100);
            foreach (TeacherDegree degree in ALL)
            {
                if (roll < degree.chance)
                {
                    return degree;
                }
                roll -= degree.chance;
            }
            return BACHELOR;
        }
    }
}
