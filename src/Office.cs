namespace Game
{
    /// <summary>
    /// The office that an office zone is: the kind of staff who has it, once someone does.
    /// </summary>
    public class Office
    {
        public bool HasOccupant => OccupantStaffType != null;

        public StaffType OccupantStaffType { get; private set; }

        public void Occupy(StaffType staffType)
        {
            OccupantStaffType = staffType;
        }
    }
}
