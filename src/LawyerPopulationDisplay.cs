namespace Game {
    /// <summary>
    /// Updates the population display for Lawyer staff.
    /// </summary>
    public class LawyerPopulationDisplay : StaffPopulationDisplay<Lawyer> {
    }
}
