using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One of a student's needs, by name: how well it is met, from 0 to its full value.
    /// </summary>
    public class Need
    {
        public const float FULL = 100f;

        public Need(string name)
        {
            Name = name;
            Value = FULL;
        }

        public string Name { get; }

        public float Value { get; private set; }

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
    /// A student's needs, each met in full when the student comes to the school.
    /// </summary>
    public class Needs
    {
        private readonly List<Need> needs = new List<Need>();

        public Needs(IEnumerable<string> needNames)
        {
            foreach (string name in needNames)
            {
                needs.Add(new Need(name));
            }
        }

        /// <summary>
        /// Null when the student has no need of the name.
        /// </summary>
        public Need GetNeed(string name)
        {
            foreach (Need need in needs)
            {
                if (need.Name == name)
                {
                    return need;
                }
            }
            return null;
        }
    }
}
