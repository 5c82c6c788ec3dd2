namespace Game
{
    /// <summary>
    /// Gives each clinic zone (zoneType, set by the scene) its medicine and saves their qualities.
    /// </summary>
    public class ClinicMedicineManager : ZoneComponentManager<ClinicMedicine>
    {
    }
}
