using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One of a student's needs, by name: how well it is met, from 0 to its full value.
    /// </summary>
    public class CharacterNeed
    {
        public const float FULL = 100f;

        private float value = FULL;

        public CharacterNeed(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public virtual float Value
        {
            get => value;
            set => this.value = value;
        }

        /// <summary>
        /// Meets it more, up to full.
        /// </summary>
        public void Add(float amount)
        {
            Value = UnityEngine.Mathf.Clamp(Value + amount, 0f, FULL);
        }

        /// <summary>
        /// Meets it less, down to nothing.
        /// </summary>
        public void Deduct(float amount)
        {
            Value = UnityEngine.Mathf.Clamp(Value - amount, 0f, FULL);
        }
    }

    /// <summary>
    /// A student's health as one of its needs: met as well as the student is healthy.
    /// </summary>
    public class HealthNeed : CharacterNeed
    {
        private readonly Health health;

        public HealthNeed(Health health) : base(SatisfactionNeedType.HEALTH.StringId)
        {
            this.health = health;
        }

        public override float Value
        {
            get => health.InternalValue;
            set => health.InternalValue = value;
        }
    }

    /// <summary>
    /// A student's needs, each met in full when the student comes to the school, and last its
    /// health.
    /// </summary>
    public class CharacterNeeds
    {
        private readonly List<CharacterNeed> needs = new List<CharacterNeed>();

        public CharacterNeeds(IEnumerable<string> needNames, Health health)
        {
            foreach (string name in needNames)
            {
                needs.Add(new CharacterNeed(name));
            }
            needs.Add(new HealthNeed(health));
        }

        /// <summary>
        /// Null when the student has no need of the name.
        /// </summary>
        public CharacterNeed GetNeed(string name)
        {
            foreach (CharacterNeed need in needs)
            {
                if (need.Name == name)
                {
                    return need;
                }
            }
            return null;
        }

        public int Count => needs.Count;

        /// <summary>
        /// The need at the index, in the order of the names it was made with and then health
        /// (those of the satisfaction's needs: a SatisfactionNeedType id is its index).
        /// </summary>
        public CharacterNeed GetNeedAt(int index)
        {
            return needs[index];
        }
    }
}
