using Common;

namespace Game
{
    /// <summary>
    /// The medicine a clinic zone gives, by the id of its quality (MedicineQuality), generic
    /// until the player picks another.
    /// </summary>
    public class ClinicMedicine : ZoneComponentAdapter
    {
        [Persist]
        public int MedicineQualityId { get; set; } = MedicineQuality.GENERIC.id;
    }
}
