using Common;

namespace Game
{
    /// <summary>
    /// The school's principal, or its vice principal (its office occupant's kind of staff tells
    /// which): a staff character who works in its office through the day.
    /// </summary>
    public class Principal : AcademiaComponent
    {
        private Schedule schedule;
        private OfficeOccupant officeOccupant;

        private void Awake()
        {
            schedule = GetRequiredComponent<Schedule>();
            officeOccupant = GetRequiredComponent<OfficeOccupant>();
        }

        public Schedule Schedule => schedule;

        public OfficeOccupant OfficeOccupant => officeOccupant;
    }
}
