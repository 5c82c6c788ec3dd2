namespace Game
{
    /// <summary>
    /// The classrooms' owner. Only the lookup of a zone's classroom is written here, for the zone
    /// link panels; the classes' area brings the rest: making the classrooms (each a part of its
    /// classroom zone) with their students, their lookup by zone id, GetAllClassrooms and the save.
    /// </summary>
    public class ClassroomManager : AcademiaComponent
    {
        /// <summary>
        /// The classroom of a classroom zone; null while the zone has none.
        /// </summary>
        public static Classroom GetClassroomWithZone(Zone zone)
        {
            return zone.GetComponent<Classroom>();
        }
    }
}
