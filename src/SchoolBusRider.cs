using Common.Math;

namespace Game
{
    /// <summary>
    /// A student's part as a school bus rider: the bus stop that it was given for the next bus,
    /// if any. Boarding the bus takes it out of the stop's line and leaves it without a stop.
    /// </summary>
    public class SchoolBusRider : AcademiaComponent
    {
        private Student student;

        public override void ResetStates()
        {
            BusStop = null;
        }

        /// <summary>
        /// Null while it has no stop.
        /// </summary>
        public BusStop BusStop { get; private set; }

        public bool HasPreferredBusStop => BusStop != null;

        /// <summary>
        /// Its student's year level, one-based.
        /// </summary>
        public int YearLevel => Student.YearLevel;

        public IntVector2 PreferredZoneCenter => BusStop.Zone.Center;

        private Student Student => student != null ? student : student = GetRequiredComponent<Student>();

        public void SetBusStop(BusStop busStop)
        {
            BusStop = busStop;
        }

        public void ClearSchoolBusZone()
        {
            BusStop = null;
        }

        public void ForceReplan()
        {
            Student.ForceReplan();
        }

        /// <summary>
        /// Gets on the bus that stands at its stop.
        /// </summary>
        public void Board()
        {
            BusStop.RemoveWaitingStudent(this);
            BusStop = null;
        }
    }
}
