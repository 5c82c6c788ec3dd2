using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Something that raises or lowers a student's motivation, and by how much.
    /// </summary>
    public class MotivationEffect
    {
        public MotivationEffect(string descriptionTermId, int effect)
        {
            DescriptionTermId = descriptionTermId;
            Effect = effect;
        }

        public string DescriptionTermId { get; }

        public string TranslatedDescription => LocalizationCenter.GetTranslation(DescriptionTermId);

        public int Effect { get; }
    }

    /// <summary>
    /// A student's will to learn: its base value with the effects on it added, between 0 and the
    /// most that a student can have.
    /// </summary>
    public class Motivation
    {
        public const float MAX = 120f;

        private readonly List<MotivationEffect> effects = new List<MotivationEffect>();
        private readonly float baseValue;

        public Motivation(float baseValue)
        {
            this.baseValue = baseValue;
        }

        public IReadOnlyList<MotivationEffect> Effects => effects;

        public float Value => UnityEngine.Mathf.Clamp(baseValue + EffectsTotal, 0f, MAX);

        /// <summary>
        /// Whether the effects on it add up to a gain, or to nothing.
        /// </summary>
        public bool Increasing => EffectsTotal >= 0;

        private int EffectsTotal
        {
            get
            {
                int total = 0;
                foreach (MotivationEffect effect in effects)
                {
                    total += effect.Effect;
                }
                return total;
            }
        }
    }
}
