using UnityEngine;

namespace UtilityBrain
{
    /// <summary>
    /// One reason for or against an option: for a subject it gives a rank (the option's rank is
    /// the highest of its considerations') and a multiplier of the option's weight (0 rules the
    /// option out).
    /// </summary>
    public abstract class Consideration
    {
        public int Rank { get; protected set; }

        public float Multiplier { get; protected set; } = 1;

        /// <summary>
        /// Starts from no rank and a neutral multiplier; a consideration then sets its own.
        /// </summary>
        public virtual void ComputeUtilities(GameObject subject, Option option)
        {
            Rank = 0;
            Multiplier = 1;
        }
    }
}
