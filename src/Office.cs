using Common;

namespace Game
{
    /// <summary>
    /// The office that an office zone is: the staff member who has it, once someone does, and
    /// the kind of staff that member is.
    /// </summary>
    public class Office
    {
        public Option<OfficeOccupant> Occupant { get; private set; }

        public bool HasOccupant => Occupant.IsSome;

        /// <summary>
        /// Null while no one has it.
        /// </summary>
        public StaffType OccupantStaffType { get; private set; }

        public void Occupy(OfficeOccupant occupant)
        {
            Occupant = Option<OfficeOccupant>.Some(occupant);
            OccupantStaffType = occupant.StaffType;
        }

        public void Vacate()
        {
            Occupant = Option<OfficeOccupant>.NONE;
            OccupantStaffType = null;
        }
    }
}
