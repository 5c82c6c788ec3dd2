using System.Collections.Generic;
using UnityEngine;

namespace UtilityBrain
{
    /// <summary>
    /// Ranks its options for a subject: the options with a weight above zero, the highest rank
    /// first (the higher weight first between equal ranks).
    /// </summary>
    public class Brain
    {
        private readonly List<Option> options = new List<Option>();
        private readonly List<Option> ranked = new List<Option>();

        public Brain AddOption(Option option)
        {
            options.Add(option);
            return this;
        }

        public IReadOnlyList<Option> Rank(GameObject subject)
        {
            ranked.Clear();
            foreach (Option option in options)
            {
                option.ComputeUtilities(subject);
                if (option.Weight > 0)
                {
                    ranked.Add(option);
                }
            }
            ranked.Sort((a, b) => a.Rank != b.Rank ? b.Rank.CompareTo(a.Rank) : b.Weight.CompareTo(a.Weight));
            return ranked;
        }
    }
}
