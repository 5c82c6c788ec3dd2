using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Owns the classrooms: each zone of the classroom kind is one, from its creation to its
    /// removal (CLASSROOM_ADDED, CLASSROOM_REMOVED). Its seats follow the student chairs in the
    /// zone; a student whose seat goes, with its chair or its room, is left without a classroom.
    /// It answers GetAllClassrooms and, for the year levels, their seats.
    /// </summary>
    public class ClassroomManager : SignalHandlerAcademiaComponent
    {
        public const string ZONE_TYPE = "ClassroomZone";

        private static ClassroomManager INSTANCE;

        private readonly List<Classroom> classrooms = new List<Classroom>();
        private readonly List<int> unseatedStudentIds = new List<int>();
        /// <summary>
        /// The loaded year level of each classroom, by its zone's id, until its zone is made again.
        /// </summary>
        private readonly Dictionary<int, int> loadedYearLevels = new Dictionary<int, int>();

        protected override void Awake()
        {
            base.Awake();
            INSTANCE = this;
            QueryManager.RegisterProvider<GetAllClassrooms, IReadOnlyList<Classroom>>(_ => classrooms);
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.ZONE_REQUIREMENTS_CHECKED, OnZoneRequirementsChecked);
            GameSignals.PRINT_CLASSROOMS.AddListener(PrintClassrooms);
            AddSignalListener(GameSignals.PRINT_CLASSROOMS_STATES, _ => PrintClassroomsStates());
        }

        /// <summary>
        /// The console's PrintClassroomsStates: every classroom, its year level, students and seats,
        /// whether it is usable and whether it holds detention.
        /// </summary>
        private void PrintClassroomsStates()
        {
            foreach (Classroom classroom in classrooms)
            {
                UnityEngine.Debug.Log(Describe(classroom) + (classroom.IsDetentionRoom ? ", detention room" : ""));
            }
        }

        /// <summary>
        /// The console's PrintClassrooms: each classroom of the year level, its students and seats.
        /// </summary>
        private void PrintClassrooms(PrintClassrooms parameters)
        {
            foreach (Classroom classroom in classrooms)
            {
                if (classroom.YearLevel == parameters.yearLevel)
                {
                    UnityEngine.Debug.Log(Describe(classroom));
                }
            }
        }

        /// <summary>A classroom's line in the console: its zone, year level, students, seats and use.</summary>
        private static string Describe(Classroom classroom)
        {
            return $"{classroom.Name} (zone {classroom.ZoneId}): year {classroom.YearLevel}, {classroom.ClassSize}/{classroom.SlotCount} students, {(classroom.Valid ? "usable" : "not usable")}";
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.PRINT_CLASSROOMS.RemoveListener(PrintClassrooms);
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        /// <summary>
        /// Null when no classroom is in the zone with the id.
        /// </summary>
        public static Classroom GetClassroomWithZoneId(int zoneId)
        {
            foreach (Classroom classroom in INSTANCE.classrooms)
            {
                if (classroom.ZoneId == zoneId)
                {
                    return classroom;
                }
            }
            return null;
        }

        /// <summary>
        /// Null when the zone is no classroom.
        /// </summary>
        public static Classroom GetClassroomWithZone(Zone zone)
        {
            return GetClassroomWithZoneId(zone.Id);
        }

        /// <summary>
        /// The seats of the usable classrooms of the year level.
        /// </summary>
        public static int GetSeatCount(int yearLevel)
        {
            int seats = 0;
            foreach (Classroom classroom in INSTANCE.classrooms)
            {
                if (classroom.Valid && classroom.YearLevel == yearLevel)
                {
                    seats += classroom.SlotCount;
                }
            }
            return seats;
        }

        private void OnZoneCreated(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            if (zone.Type != ZONE_TYPE)
            {
                return;
            }

            var classroom = new Classroom(zone);
            if (loadedYearLevels.Remove(zone.Id, out int yearLevel))
            {
                classroom.YearLevel = yearLevel;
            }
            classrooms.Add(classroom);
            // The classroom is the part that makes the zone a classroom, as an office zone's Office.
            zone.AddComponent(classroom);
            classroom.UpdateSlots(unseatedStudentIds);
            Dispatch(GameSignals.CLASSROOM_ADDED, classroom);
        }

        private void OnZoneRemoved(ISignalParameters parameters)
        {
            Classroom classroom = GetClassroomWithZoneId(((Zone)parameters.GetParameter("Zone")).Id);
            if (classroom == null)
            {
                return;
            }

            classrooms.Remove(classroom);
            classroom.GetStudentIds(unseatedStudentIds);
            Unseat();
            Dispatch(GameSignals.CLASSROOM_REMOVED, classroom);
        }

        /// <summary>
        /// The zone's objects changed: its chairs may have come or gone.
        /// </summary>
        private void OnZoneRequirementsChecked(ISignalParameters parameters)
        {
            Classroom classroom = GetClassroomWithZoneId(((Zone)parameters.GetParameter("Zone")).Id);
            if (classroom == null)
            {
                return;
            }

            classroom.UpdateSlots(unseatedStudentIds);
            Unseat();
        }

        private void Unseat()
        {
            foreach (int studentId in unseatedStudentIds)
            {
                GetStudentWithId.INSTANCE.StudentId = studentId;
                QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE)?.ClearClassroomSlot();
            }
            unseatedStudentIds.Clear();
        }

        private static void Dispatch(Signal signal, Classroom classroom)
        {
            signal.ClearParameters();
            signal.AddParameter("Classroom", classroom);
            signal.Dispatch();
        }

        /// <summary>
        /// Saves the year level of each classroom, by its zone's id. The zones load after the
        /// classrooms, so each classroom takes its level when its zone is made again.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            foreach (Classroom classroom in classrooms)
            {
                writer.WriteStartElement("Classroom");
                writer.WriteAttributeString("ZoneId", classroom.ZoneId.ToString());
                writer.WriteAttributeString("YearLevel", classroom.YearLevel.ToString());
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            loadedYearLevels.Clear();
            foreach (SimpleXmlNode child in node.Children)
            {
                loadedYearLevels[child.GetAttributeAsInt("ZoneId")] = child.GetAttributeAsInt("YearLevel");
            }
        }
    }
}
