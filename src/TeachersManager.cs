using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the teachers. The hire panel sets the candidate to hire (SET_TEACHER_FOR_HIRE), then
    /// HIRE_TEACHER makes a teacher character of it at the tile, pays its yearly salary and takes
    /// it from the candidates; it teaches for the department of the subject it knows best. Fired
    /// teachers (FIRE_TEACHER, FIRE_TEACHER_IN_DEPARTMENT) leave the lot. Each change asks for the
    /// timetables to be made again (UPDATE_SCHEDULE); once they are (SCHEDULE_ENTRIES_UPDATED) each
    /// teacher follows its own. It keeps the teachers' schedules on the hour, gives a detention
    /// room a teacher (ASSIGN_DETENTION_FACILITATOR), and answers GetAllTeachers, each by id, the teacher of a schedule entry, and the counts of
    /// teachers (GET_DEPARTMENT_POPULATION, GET_REMOVABLE_TEACHER_COUNT).
    /// </summary>
    public class TeachersManager : CharacterTypeManager<Teacher>
    {
        private const string TEACHER_PREFAB = "Teacher";

        private static TeachersManager INSTANCE;

        [SerializeField]
        private PrefabManager pool;

        private readonly IdGenerator idGenerator = new IdGenerator();
        private readonly List<Teacher> teachersToFire = new List<Teacher>();
        private Option<TeacherData> teacherForHire;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(pool);
            INSTANCE = this;

            AddSignalListener(GameSignals.SET_TEACHER_FOR_HIRE, parameters => teacherForHire = parameters.GetParameterAsOption<TeacherData>("TeacherData"));
            AddSignalListener(GameSignals.HIRE_TEACHER, Hire);
            AddSignalListener(GameSignals.FIRE_TEACHER, Fire);
            AddSignalListener(GameSignals.SCHEDULE_ENTRIES_UPDATED, _ => TakeOnSchedules());
            AddSignalListener(GameSignals.ASSIGN_DETENTION_FACILITATOR, AssignDetentionFacilitator);
            AddSignalListener(GameSignals.DAY_CHANGED, _ => OnDayChanged());
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameSignals.FIRE_TEACHER_IN_DEPARTMENT.AddListener(FireInDepartment);

            QuerySystem.RegisterResolver("GetAllTeachers", _ => Characters);
            GameQueries.GET_DEPARTMENT_POPULATION.RegisterProvider(CountInDepartment);
            GameQueries.GET_REMOVABLE_TEACHER_COUNT.RegisterProvider(_ => CharacterCount);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.FIRE_TEACHER_IN_DEPARTMENT.RemoveListener(FireInDepartment);
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        /// <summary>
        /// Null when no teacher has the id.
        /// </summary>
        public static Teacher GetTeacherWithId(int teacherId)
        {
            foreach (Teacher teacher in INSTANCE.Characters)
            {
                if (teacher.Id == teacherId)
                {
                    return teacher;
                }
            }
            return null;
        }

        /// <summary>
        /// The teacher of the entry, while it teaches at the school; null for an entry without one.
        /// </summary>
        public static Teacher FindTeacher(ScheduleEntry entry)
        {
            return GetTeacherWithId(entry.TeacherId);
        }

        private void Hire(ISignalParameters parameters)
        {
            if (teacherForHire.IsNone)
            {
                Debug.LogWarning("No teacher was set for hire");
                return;
            }
            TeacherData data = teacherForHire.MatchExplicit(new DelegateFuncOptionMatcher<TeacherData, TeacherData>(value => value));
            teacherForHire = Option<TeacherData>.NONE;
            var tile = (Tile)parameters.GetParameter("Tile");
            Create(idGenerator.Generate(), data, tile.Cell.bottomCenterWorldPosition, Random.Range(0.45f, 0.65f));
            TeachersPool.RemoveAvailable(data);

            GameSignals.USE_FUNDS.Dispatch(new FundParameters(data.ScaledYearlySalary, "HireTeacher"));
            GameSignals.STAFF_ADDED.Dispatch();
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }

        /// <summary>
        /// A teacher of the pool with its id, what it is (the data), its place and its speed.
        /// </summary>
        private Teacher Create(int id, TeacherData data, Vector3 position, float moveSpeed)
        {
            GameObject go = pool.Request(TEACHER_PREFAB);
            go.transform.position = position;
            ResetCommonComponents(go);

            var character = go.GetRequiredComponent<Character>();
            character.MoveSpeed = moveSpeed;
            character.Gender = data.Gender;
            character.CharacterName = data.FullName;
            var view = go.GetRequiredComponent<CharacterView>();
            if (data.IsUnique)
            {
                view.SetAsUnique(TEACHER_PREFAB, data.BodyId);
            }
            else
            {
                view.SetParts(data.FaceId, data.HeadId, data.BodyId);
            }

            var teacher = go.GetRequiredComponent<Teacher>();
            go.name = TEACHER_PREFAB + id;
            teacher.Init(id, data);
            teacher.Schedule.RememberTime(GameQueries.GET_HOUR.Execute());
            Add(teacher);
            return teacher;
        }

        private void Fire(ISignalParameters parameters)
        {
            FireTeacher(((GameObject)parameters.GetParameter("CharacterObject")).GetRequiredComponent<Teacher>());
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }

        /// <summary>
        /// Fires that many teachers of the department (all of them when it has fewer), the last
        /// hired first.
        /// </summary>
        private void FireInDepartment(FireTeacherInDepartment parameter)
        {
            teachersToFire.Clear();
            for (int i = CharacterCount - 1; i >= 0 && teachersToFire.Count < parameter.number; i--)
            {
                if (GetCharacterByIndex(i).AssignedDepartment == parameter.department)
                {
                    teachersToFire.Add(GetCharacterByIndex(i));
                }
            }
            foreach (Teacher teacher in teachersToFire)
            {
                FireTeacher(teacher);
            }
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }

        private void FireTeacher(Teacher teacher)
        {
            Remove(teacher);
            teacher.Recycle();
        }

        private int CountInDepartment(string department)
        {
            int count = 0;
            foreach (Teacher teacher in Characters)
            {
                if (teacher.AssignedDepartment == department)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Each teacher follows its timetable as the schedule has made it.
        /// </summary>
        private void TakeOnSchedules()
        {
            foreach (Teacher teacher in Characters)
            {
                GetTeacherSchedule.INSTANCE.TeacherId = teacher.Id;
                teacher.Schedule.TakeOn(QueryManager.Query<GetTeacherSchedule, ScheduleSet>(GetTeacherSchedule.INSTANCE));
            }
        }

        /// <summary>
        /// A classroom that holds detention gets the first teacher who holds none, if any.
        /// </summary>
        private void AssignDetentionFacilitator(ISignalParameters parameters)
        {
            var classroom = (Classroom)parameters.GetParameter("Classroom");
            foreach (Teacher teacher in Characters)
            {
                if (teacher.DetentionClassroomId == Teacher.NO_CLASSROOM)
                {
                    teacher.DetentionClassroomId = classroom.ZoneId;
                    classroom.DetentionTeacher = teacher.Id;
                    return;
                }
            }
        }

        /// <summary>
        /// A day of each training passes, and the teachers' schedules take the new day's hour.
        /// </summary>
        private void OnDayChanged()
        {
            foreach (Teacher teacher in Characters)
            {
                teacher.GetRequiredComponent<TeacherTraining>().AdvanceDay();
            }
            RememberHour(GameQueries.GET_HOUR.Execute());
        }

        private void OnHourChanged(HourChanged parameter)
        {
            RememberHour(parameter.hour);
        }

        private void RememberHour(int hour)
        {
            foreach (Teacher teacher in Characters)
            {
                teacher.Schedule.RememberTime(hour);
            }
        }

        /// <summary>
        /// A load starts without teachers: the running game's leave the lot.
        /// </summary>
        public override void Load()
        {
            while (CharacterCount > 0)
            {
                FireTeacher(GetCharacterByIndex(0));
            }
        }

        /// <summary>
        /// Saves each teacher: its id, place, speed, names, gender, looks, degree, trait (as its
        /// training left it), points in each subject, department and training.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            foreach (Teacher teacher in Characters)
            {
                writer.WriteStartElement(TEACHER_PREFAB);
                writer.WriteAttributeString("Id", teacher.Id.ToString());
                writer.WriteAttributeString("X", teacher.transform.position.x.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Y", teacher.transform.position.y.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("MoveSpeed", teacher.Character.MoveSpeed.ToString(CultureInfo.InvariantCulture));
                teacher.Data.Write(writer, teacher.Trait, teacher.Abilities);
                writer.WriteAttributeString("Department", teacher.AssignedDepartment);
                teacher.GetRequiredComponent<TeacherTraining>().Serialize(writer);
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                TeacherData data = TeacherData.Read(child);
                int id = child.GetAttributeAsInt("Id");
                idGenerator.SaveGenerated(id);
                Teacher teacher = Create(id, data, new Vector3(child.GetAttributeAsFloat("X"), child.GetAttributeAsFloat("Y")), child.GetAttributeAsFloat("MoveSpeed"));
                teacher.AssignedDepartment = child.GetAttribute("Department");
                teacher.GetRequiredComponent<TeacherTraining>().Deserialize(child);
            }
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }
    }
}
