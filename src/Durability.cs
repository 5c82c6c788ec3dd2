using Common;

namespace Game
{
    /// <summary>
    /// The durability of an object whose kind has it (the "durability" of its data): it starts
    /// full and the object is broken when none is left.
    /// </summary>
    public class Durability : ObjectDataClassAdapter
    {
        public static readonly IntGameVariable DURABILITY_ALMOST_BROKEN_THRESHOLD = new IntGameVariable("DurabilityAlmostBrokenThreshold");

        public Durability(int maxDurability)
        {
            MaxDurability = maxDurability;
            CurrentDurability = maxDurability;
        }

        public int MaxDurability { get; }

        public int CurrentDurability { get; set; }

        public DurabilityState BrokenState
        {
            get
            {
                if (CurrentDurability <= 0)
                {
                    return DurabilityState.BROKEN;
                }
                return CurrentDurability <= DURABILITY_ALMOST_BROKEN_THRESHOLD.Value ? DurabilityState.ALMOST_BROKEN : DurabilityState.INTACT;
            }
        }

        /// <summary>
        /// Breaks it at once, whatever durability it had left.
        /// </summary>
        public void ForceBreak()
        {
            CurrentDurability = 0;
        }
    }
}
