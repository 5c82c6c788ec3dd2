using Common;

namespace Game
{
    /// <summary>
    /// A quality of the medicine that a clinic gives: its id (what the clinic keeps), the terms of
    /// its name and tooltip, its cost a use and how much it adds to a patient's recovery.
    /// </summary>
    public class MedicineQuality
    {
        public static readonly MedicineQuality GENERIC = new MedicineQuality(0, "Medicine/Generic", 5, 0);
        public static readonly MedicineQuality BRANDED = new MedicineQuality(1, "Medicine/Branded", 10, 5);
        public static readonly MedicineQuality PREMIUM = new MedicineQuality(2, "Medicine/Premium", 20, 10);

        public static readonly MedicineQuality[] ALL = { GENERIC, BRANDED, PREMIUM };

        public readonly int id;
        public readonly string termId;
        public readonly string tooltipTermId;
        public readonly int cost;
        public readonly int recoveryEffect;

        private MedicineQuality(int id, string termId, int cost, int recoveryEffect)
        {
            this.id = id;
            this.termId = termId;
            tooltipTermId = termId + ".Tooltip";
            this.cost = cost;
            this.recoveryEffect = recoveryEffect;
        }

        public static MedicineQuality Convert(int id)
        {
            Assertion.Assert(id >= 0 && id < ALL.Length, "Unknown medicine quality " + id);
            return ALL[id];
        }
    }
}
