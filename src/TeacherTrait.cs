namespace Game
{
    /// <summary>
    /// What a teacher is like in class. At each ten-minute mark of a class, a teacher with a trait
    /// has its chance (out of 100) to affect the students it teaches: their discipline, or one of
    /// their needs when the trait names one, by the trait's effect. Its name is a term; its
    /// sequence index is its place among the traits (what the trait displays show).
    /// </summary>
    public class TeacherTrait
    {
        public enum Type
        {
            None,
            Strict,
            Lenient,
            Funny,
            Boring,
        }

        public static readonly TeacherTrait NONE = new TeacherTrait(Type.None, 0, 0, 0f, null);
        public static readonly TeacherTrait STRICT = new TeacherTrait(Type.Strict, 1, 30, 2f, null);
        public static readonly TeacherTrait LENIENT = new TeacherTrait(Type.Lenient, 2, 20, -2f, null);
        public static readonly TeacherTrait FUNNY = new TeacherTrait(Type.Funny, 3, 30, 5f, "Fun");
        public static readonly TeacherTrait BORING = new TeacherTrait(Type.Boring, 4, 30, -3f, "Fun");

        public static readonly TeacherTrait[] ALL = { NONE, STRICT, LENIENT, FUNNY, BORING };

        private TeacherTrait(Type type, int sequenceIndex, int chance, float effect, string affectedNeed)
        {
            TraitType = type;
            SequenceIndex = sequenceIndex;
            Chance = chance;
            Effect = effect;
            AffectedNeed = affectedNeed;
        }

        public Type TraitType { get; }

        public int SequenceIndex { get; }

        /// <summary>
        /// Out of 100, at each mark.
        /// </summary>
        public int Chance { get; }

        /// <summary>
        /// Added to what it affects; a negative effect takes away.
        /// </summary>
        public float Effect { get; }

        /// <summary>
        /// The need it affects; null for discipline.
        /// </summary>
        public string AffectedNeed { get; }

        public string Name => LocalizationCenter.GetTranslation("Traits/" + TraitType);

        public static TeacherTrait Convert(Type type)
        {
            return ALL[(int)type];
        }
    }
}
