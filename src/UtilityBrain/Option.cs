using System.Collections.Generic;
using UnityEngine;

namespace UtilityBrain
{
    /// <summary>
    /// A choice of a brain, by id, with its considerations: its rank is the highest rank they
    /// give and its weight the product of their multipliers.
    /// </summary>
    public class Option
    {
        private readonly List<Consideration> considerations = new List<Consideration>();

        public Option(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public int Rank { get; private set; }

        public float Weight { get; private set; }

        public Option AddConsideration(Consideration consideration)
        {
            considerations.Add(consideration);
            return this;
        }

        public void ComputeUtilities(GameObject subject)
        {
            Rank = 0;
            Weight = 1;
            foreach (Consideration consideration in considerations)
            {
                consideration.ComputeUtilities(subject, this);
                Rank = Mathf.Max(Rank, consideration.Rank);
                Weight *= consideration.Multiplier;
            }
        }
    }
}
