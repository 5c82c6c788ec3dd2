using Common;

namespace Game
{
    /// <summary>
    /// Who may pass a door: everyone, the staff only, the students only, or nobody (locked). The
    /// id doubles as the term of its name.
    /// </summary>
    public class DoorPermission
    {
        public static readonly DoorPermission EVERYONE = new DoorPermission("DoorPermissionEveryone");
        public static readonly DoorPermission STAFF_ONLY = new DoorPermission("DoorPermissionStaffOnly");
        public static readonly DoorPermission STUDENTS_ONLY = new DoorPermission("DoorPermissionStudentsOnly");
        public static readonly DoorPermission LOCKED = new DoorPermission("DoorPermissionLocked");

        public static readonly DoorPermission[] ALL_AS_ARRAY = { EVERYONE, STAFF_ONLY, STUDENTS_ONLY, LOCKED };

        private DoorPermission(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public string LocalizedName => LocalizationCenter.GetTranslation(Id);

        /// <summary>
        /// The index in ALL_AS_ARRAY of the permission with that id.
        /// </summary>
        public static int Convert(string id)
        {
            for (int i = 0; i < ALL_AS_ARRAY.Length; i++)
            {
                if (ALL_AS_ARRAY[i].Id == id)
                {
                    return i;
                }
            }
            Assertion.Assert(false, "No door permission " + id);
            return 0;
        }
    }
}
