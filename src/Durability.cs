using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The wear of an object whose data gives it a durability: it starts full, is almost broken at
    /// or below the game's threshold and broken at zero. Repairing costs the share of the object's
    /// price that it has lost, times the game's repair cost ratio. A repair task, once asked for,
    /// stands until it is done or dropped. Its owner (DurabilityManager) attaches it and shows it
    /// (IsShown, with its view) once the object is worn.
    /// </summary>
    public class Durability : ObjectDataClassAdapter
    {
        public static readonly IntGameVariable DURABILITY_ALMOST_BROKEN_THRESHOLD = new IntGameVariable("DurabilityAlmostBrokenThreshold");

        private static readonly FloatGameVariable REPAIR_COST_RATIO = new FloatGameVariable("RepairCostRatio");

        public Durability(int maxDurability)
        {
            MaxDurability = maxDurability;
            CurrentDurability = maxDurability;
        }

        public int MaxDurability { get; }

        public int CurrentDurability { get; set; }

        public bool HasRepairTask { get; set; }

        public bool IsShown { get; set; }

        /// <summary>The world icon over the worn object; null while it has none.</summary>
        public GameObject DurabilityView { get; set; }

        public string ObjectName => ObjectData.TileData.Id;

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

        public int RepairCost => Mathf.CeilToInt(ObjectData.TileData.GetModifiedPrice() * REPAIR_COST_RATIO.Value
            * (MaxDurability - CurrentDurability) / MaxDurability);

        public static bool CanAddRepairTask(Durability durability)
        {
            return !durability.HasRepairTask && durability.CurrentDurability < durability.MaxDurability;
        }

        /// <summary>Wears the object out at once.</summary>
        public void ForceBreak()
        {
            CurrentDurability = 0;
        }

        public void RemoveTask()
        {
            HasRepairTask = false;
        }
    }
}
