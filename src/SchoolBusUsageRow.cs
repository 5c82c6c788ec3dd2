using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.SchoolBusZone
{
    /// <summary>
    /// A year level's row of the bus stop panel: the seats on the school bus booked for its
    /// students (typed into its field or changed by the panel's buttons) and what they cost a
    /// day. A trip has a place for each booked seat that the year level's students can fill.
    /// </summary>
    public class SchoolBusUsageRow : MonoBehaviour
    {
        /// <summary>
        /// A daily cost, for a row and for the panel's total.
        /// </summary>
        public static readonly LocalizedFormattedText COST_FORMAT = new LocalizedFormattedText("SchoolBusCostPerDay", 1);

        private static readonly IntGameVariable COST_PER_SEAT = new IntGameVariable("SchoolBusCostPerSeat");

        /// <summary>
        /// Zero-based: the row of the freshmen is 0.
        /// </summary>
        [SerializeField]
        private int yearLevel;

        [SerializeField]
        private InputField studentsInputField;

        [SerializeField]
        private Text costText;

        [Persist]
        public int YearLevel
        {
            get => yearLevel;
            set => yearLevel = value;
        }

        [Persist]
        public int TotalAssignedStudentCount { get; set; }

        public InputField StudentsInputField => studentsInputField;

        public int Cost => TotalAssignedStudentCount * COST_PER_SEAT.Value;

        /// <summary>
        /// The booked seats that the year level's students can fill now.
        /// </summary>
        public int AvailableSlot => Mathf.Min(TotalAssignedStudentCount, Game.YearLevel.Convert(yearLevel + 1).StudentCount);

        public void UpdateDisplay()
        {
            studentsInputField.text = TotalAssignedStudentCount.ToString();
            COST_FORMAT.SetParameter(0, Cost.AsCommaSeparated());
            costText.text = COST_FORMAT.ToString();
        }

        /// <summary>
        /// The seats go back to those that the year level's students can fill.
        /// </summary>
        public void ResetStudentCount()
        {
            TotalAssignedStudentCount = AvailableSlot;
            UpdateDisplay();
        }

        /// <summary>
        /// No seats are booked.
        /// </summary>
        public void Reset()
        {
            TotalAssignedStudentCount = 0;
            UpdateDisplay();
        }
    }
}
