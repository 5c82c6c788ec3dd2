using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The students of each year level against the seats of its classrooms ("30/25"), in red
    /// where they are more than the seats.
    /// </summary>
    public class StudentSeatCountDisplay : AcademiaComponent
    {
        /// <summary>
        /// One label for each year level, from the freshmen.
        /// </summary>
        [SerializeField]
        private Text[] labels;

        private readonly FormattedText format = new FormattedText("{0}/{1}", 2);

        private void Awake()
        {
            Assertion.Assert(labels != null && labels.Length == YearLevel.ALL.Length, "One label for each year level");
        }

        public void UpdateSeats(int freshmen, int sophomores, int juniors, int seniors)
        {
            UpdateSeats(YearLevel.FRESHMEN, freshmen);
            UpdateSeats(YearLevel.SOPHOMORE, sophomores);
            UpdateSeats(YearLevel.JUNIOR, juniors);
            UpdateSeats(YearLevel.SENIOR, seniors);
        }

        private void UpdateSeats(YearLevel yearLevel, int students)
        {
            Text label = labels[yearLevel.Level - 1];
            int seats = yearLevel.SeatCount;
            format.SetParameter(0, students.AsCommaSeparated());
            format.SetParameter(1, seats.AsCommaSeparated());
            label.text = format.ToString();
            label.color = TextColorDisplayUtils.ResolveTextColor(seats, students);
        }
    }
}
