using Common;

namespace Game
{
    /// <summary>
    /// How well a student keeps the school's rules, from 0 to 100; a delinquent keeps them less.
    /// </summary>
    public class Discipline
    {
        public const float MAX = 100f;

        private static readonly FloatGameVariable DELINQUENT_DISCIPLINE_PENALTY = new FloatGameVariable("DelinquentDisciplinePenalty");

        private float value;
        private readonly Delinquency delinquency;

        public Discipline(float value, Delinquency delinquency)
        {
            this.value = value;
            this.delinquency = delinquency;
        }

        /// <summary>
        /// Raises it, up to the most.
        /// </summary>
        public void Add(int points)
        {
            value = UnityEngine.Mathf.Clamp(value + points, 0f, MAX);
        }

        /// <summary>
        /// Lowers it, down to none.
        /// </summary>
        public void Deduct(int points)
        {
            value = UnityEngine.Mathf.Clamp(value - points, 0f, MAX);
        }

        /// <summary>
        /// Its own value, before a delinquent's penalty (what a save keeps).
        /// </summary>
        public float Value
        {
            get => value;
            set => this.value = value;
        }

        public float ComputedValue
        {
            get
            {
                bool delinquent = delinquency.Active && delinquency.DelinquencyTypeInt != DelinquencyType.NONE.Id;
                return UnityEngine.Mathf.Clamp(delinquent ? value - DELINQUENT_DISCIPLINE_PENALTY.Value : value, 0f, MAX);
            }
        }
    }
}
