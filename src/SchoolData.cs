namespace Game
{
    /// <summary>
    /// The player's school as chosen when a game starts.
    /// </summary>
    public class SchoolData
    {
        /// <summary>
        /// A sandbox game is started from the title screen's sandbox button.
        /// </summary>
        public bool SandboxMode { get; set; }

        /// <summary>
        /// What the school's tuition and subsidies are multiplied by, as the admissions panels show
        /// them.
        /// </summary>
        public float IncomeModifier { get; set; } = 1f;

        /// <summary>
        /// The pet body data id of the school's pet, as chosen for a new game; empty until then.
        /// </summary>
        public string PetDataId { get; set; }

        /// <summary>
        /// The school's name, which names its autosaves and quick saves; empty until the player
        /// names it.
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
