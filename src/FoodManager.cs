using Common;

namespace Game
{
    /// <summary>
    /// Answers the meals that a cafeteria serves a day (GET_CAFETERIA_DAILY_USAGE): a meal for each
    /// student of the classrooms linked to it.
    /// </summary>
    public class FoodManager : AcademiaComponent
    {
        private readonly AssignedZonesResolver classroomsResolver = new AssignedZonesResolver(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA);

        private void Awake()
        {
            GameQueries.GET_CAFETERIA_DAILY_USAGE.RegisterProvider(ResolveDailyUsage);
        }

        private int ResolveDailyUsage(int zoneId)
        {
            classroomsResolver.Assignee = ZoneUtils.GetZoneWithId(ZoneType.CAFETERIA.Id, zoneId);
            Maybe<AssignedZones> classrooms = classroomsResolver.Zones;
            int usage = 0;
            if (classrooms.HasValue)
            {
                foreach (var pair in classrooms.Value.ZoneMap)
                {
                    Classroom classroom = ClassroomManager.GetClassroomWithZone(pair.Key);
                    if (classroom != null)
                    {
                        usage += classroom.ClassSize;
                    }
                }
            }
            return usage;
        }
    }
}
