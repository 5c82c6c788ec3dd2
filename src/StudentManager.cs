using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using Game.Traits;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the students. ADD_TRANSFEREE_STUDENTS brings students of a year level to the school,
    /// each seated in a usable classroom of its level with a free seat, or left without one. The
    /// school sends students away (EXPEL_RANDOM_NUMBER_OF_STUDENTS,
    /// FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE) and makes delinquents of them (SET_DELINQUENTS);
    /// a student who has left goes home at the end of the day and is taken off the lot. A
    /// classroom lets its students go with CLEAR_STUDENT_SLOT. Each student follows its classroom's
    /// timetable, taken on as the schedule makes the timetables (SCHEDULE_ENTRIES_UPDATED) and as
    /// it takes a seat, and is told the hour. It answers the student counts, their average learning, the
    /// students (GetAllStudents) and each by id, and how many students are interested in coming
    /// next year; SCHOOL_POPULATION_CHANGED tells when students come or leave. As the hours pass,
    /// the students' schedules come to each hour's entries and the change is told (SCHEDULE_CHANGED).
    /// </summary>
    public class StudentManager : CharacterTypeManager<Student>
    {
        private const string STUDENT_PREFAB = "Student";

        private static readonly IntGameVariable BASE_STUDENTS = new IntGameVariable("BaseStudents");
        private static readonly FloatGameVariable STUDENT_MULTIPLIER = new FloatGameVariable("StudentMultiplier");
        private static readonly FloatGameVariable STUDENT_MULTIPLIER_LEVEL_2 = new FloatGameVariable("StudentMultiplierLevel2");
        private static readonly FloatGameVariable STUDENT_MULTIPLIER_LEVEL_3 = new FloatGameVariable("StudentMultiplierLevel3");

        private static StudentManager INSTANCE;

        private static readonly FloatGameVariable LEARNING_POINTS_PER_DAY = new FloatGameVariable("LearningPointsPerDay");

        /// <summary>
        /// What a student learns of its classes in a day at most.
        /// </summary>
        public static float LearningPointsPerDay => LEARNING_POINTS_PER_DAY.Value;

        [SerializeField]
        private PrefabManager objectPool;

        [SerializeField]
        private string[] maleFirstNames;

        [SerializeField]
        private string[] femaleFirstNames;

        [SerializeField]
        private string[] lastNames;

        [SerializeField]
        private string[] faceSetIds;

        [SerializeField]
        private string[] maleHeadSetIds;

        [SerializeField]
        private string[] femaleHeadSetIds;

        [SerializeField]
        private string[] maleBodySetIds;

        [SerializeField]
        private string[] femaleBodySetIds;

        [SerializeField]
        private string[] academicTraits;

        [SerializeField]
        private string[] personalityTraits;

        private readonly IdGenerator idGenerator = new IdGenerator();
        private readonly ListDictionary<int, Student> allStudents = new ListDictionary<int, Student>();
        private readonly List<Student> candidates = new List<Student>();

        protected override void Awake()
        {
            base.Awake();
            INSTANCE = this;

            Assertion.AssertNotNull(objectPool);

            GameQueries.GET_STUDENT_COUNT.RegisterProvider(_ => CountStudents(student => !student.LeavingComponent.LeftSchool));
            // The school's population is its students in school until the staff come.
            GameQueries.GET_SCHOOL_POPULATION.RegisterProvider(_ => CountStudents(student => !student.LeavingComponent.LeftSchool));
            GameQueries.GET_TOTAL_STUDENT_COUNT.RegisterProvider(_ => CharacterCount);
            GameQueries.GET_EXPELLED_FRESHMEN_COUNT.RegisterProvider(_ => CountExpelled(YearLevel.FRESHMEN));
            GameQueries.GET_EXPELLED_SOPHOMORE_COUNT.RegisterProvider(_ => CountExpelled(YearLevel.SOPHOMORE));
            GameQueries.GET_EXPELLED_JUNIOR_COUNT.RegisterProvider(_ => CountExpelled(YearLevel.JUNIOR));
            GameQueries.GET_EXPELLED_SENIOR_COUNT.RegisterProvider(_ => CountExpelled(YearLevel.SENIOR));
            GameQueries.GET_DROPPED_OUT_FRESHMEN_COUNT.RegisterProvider(_ => CountDroppedOut(YearLevel.FRESHMEN));
            GameQueries.GET_DROPPED_OUT_SOPHOMORE_COUNT.RegisterProvider(_ => CountDroppedOut(YearLevel.SOPHOMORE));
            GameQueries.GET_DROPPED_OUT_JUNIOR_COUNT.RegisterProvider(_ => CountDroppedOut(YearLevel.JUNIOR));
            GameQueries.GET_DROPPED_OUT_SENIOR_COUNT.RegisterProvider(_ => CountDroppedOut(YearLevel.SENIOR));
            GameQueries.GET_YEAR_END_INTERESTED_STUDENTS_COUNT.RegisterProvider(_ => ComputeInterestedStudents());
            GameQueries.GET_AVERAGE_LEARNING_POINTS.RegisterProvider(subject => AverageLearning(subject, _ => true));
            GameQueries.GET_AVERAGE_LEARNING_BY_YEAR_LEVEL.RegisterProvider(level => AverageLearning(level.subject, student => student.YearLevel == level.yearLevel));
            QueryManager.RegisterProvider<GetStudentWithId, Student>(request => allStudents.Find(request.StudentId));
            QueryManager.RegisterProvider<GetRandomAvailableStudent, Student>(_ =>
            {
                PickRandomStudents(1, Option<int>.NONE, false);
                Student picked = candidates.Count > 0 ? candidates[0] : null;
                candidates.Clear();
                return picked;
            });
            QuerySystem.RegisterResolver("GetAllStudents", _ => allStudents);
            GameQueries.IS_STUDENT_EXPELLED.RegisterProvider(id => allStudents.Find(id)?.LeavingComponent.LeaveType == LeaveType.EXPEL);
            GameSignals.PROCESS_DROPOUT.AddListener(ProcessDropout);
            AddSignalListener(GameSignals.FORCE_DROPOUT_A_STUDENT, _ => ForceDropout());

            GameSignals.ADD_TRANSFEREE_STUDENTS.AddListener(AddTransfereeStudents);
            GameSignals.EXPEL_RANDOM_NUMBER_OF_STUDENTS.AddListener(ExpelRandomStudents);
            GameSignals.FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE.AddListener(FlagRandomStudentsToLeave);
            GameSignals.SET_DELINQUENTS.AddListener(SetDelinquents);
            GameSignals.CLEAR_STUDENT_SLOT.AddListener(ClearStudentSlot);
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
            AddSignalListener(GameSignals.SCHEDULE_ENTRIES_UPDATED, _ => TakeOnSchedules());
            GameSignals.STUDENT_ASSIGNED.AddListener(OnStudentSeatChanged);
            GameSignals.STUDENT_UNASSIGNED.AddListener(OnStudentSeatChanged);
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            AddSignalListener(GameSignals.NOTIFY_STUDENT_LEFT, _ => GameSignals.SCHOOL_POPULATION_CHANGED.Dispatch(new SchoolPopulationChanged()));
            AddSignalListener(GameSignals.PRINT_SICK_STUDENTS, _ => PrintSickStudents());
            AddSignalListener(GameSignals.PRINT_STUDENTS, _ => PrintStudents());
        }

        /// <summary>
        /// The console's PrintStudents: each student on the lot, its year level and classroom.
        /// </summary>
        private void PrintStudents()
        {
            foreach (Student student in allStudents.ListEntries)
            {
                string classroom = ClassroomManager.GetClassroomWithZoneId(student.ClassroomZoneId)?.Name ?? "no classroom";
                Debug.Log($"{student.Character.CharacterName} ({student.StudentId}): year {student.YearLevel}, {classroom}{(student.IsLeavingOrLeft ? ", left school" : "")}");
            }
        }

        /// <summary>
        /// The console's PrintSickStudents: each sick student, at school or recovering at home.
        /// </summary>
        private void PrintSickStudents()
        {
            foreach (Student student in allStudents.ListEntries)
            {
                if (student.Health.IsSick)
                {
                    Debug.Log($"{student.Character.CharacterName} ({student.StudentId}): year {student.YearLevel}, {(student.Health.RecoverAtHomeStarted ? "recovering at home" : "at school")}");
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.ADD_TRANSFEREE_STUDENTS.RemoveListener(AddTransfereeStudents);
            GameSignals.EXPEL_RANDOM_NUMBER_OF_STUDENTS.RemoveListener(ExpelRandomStudents);
            GameSignals.FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE.RemoveListener(FlagRandomStudentsToLeave);
            GameSignals.SET_DELINQUENTS.RemoveListener(SetDelinquents);
            GameSignals.CLEAR_STUDENT_SLOT.RemoveListener(ClearStudentSlot);
            GameSignals.STUDENT_ASSIGNED.RemoveListener(OnStudentSeatChanged);
            GameSignals.STUDENT_UNASSIGNED.RemoveListener(OnStudentSeatChanged);
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.PROCESS_DROPOUT.RemoveListener(ProcessDropout);
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        /// <summary>
        /// The students' schedules move on to the hour's entries, and the schedules' change is
        /// told.
        /// </summary>
        private void OnHourChanged(HourChanged parameter)
        {
            for (int i = 0; i < CharacterCount; i++)
            {
                GetCharacterByIndex(i).Schedule.RememberTime(parameter.hour);
            }
            GameSignals.SCHEDULE_CHANGED.Dispatch(new ScheduleChanged(parameter.hour));
        }

        /// <summary>
        /// The students of the year level on the lot, those who are leaving included.
        /// </summary>
        public static int GetStudentCountInYearLevel(int yearLevel)
        {
            return INSTANCE.CountStudents(student => student.YearLevel == yearLevel);
        }

        private int CountStudents(System.Func<Student, bool> condition)
        {
            int count = 0;
            for (int i = 0; i < CharacterCount; i++)
            {
                if (condition(GetCharacterByIndex(i)))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The average learning points in the subject (its text id) of the students in school
        /// that the condition takes; 0 without any.
        /// </summary>
        private float AverageLearning(string subject, System.Func<Student, bool> condition)
        {
            float total = 0;
            int count = 0;
            for (int i = 0; i < CharacterCount; i++)
            {
                Student student = GetCharacterByIndex(i);
                if (!student.LeavingComponent.LeftSchool && condition(student))
                {
                    total += student.SubjectLearning.GetLearningData(subject).Points;
                    count++;
                }
            }
            return count == 0 ? 0 : total / count;
        }

        /// <summary>
        /// The students of the level who were expelled or sent away and have not gone yet.
        /// </summary>
        private int CountExpelled(YearLevel yearLevel)
        {
            return CountStudents(student => student.YearLevel == yearLevel.Level && student.LeavingComponent.LeftSchool
                && (student.LeavingComponent.LeaveType == LeaveType.EXPEL || student.LeavingComponent.LeaveType == LeaveType.EXCLUDED));
        }

        private int CountDroppedOut(YearLevel yearLevel)
        {
            return CountStudents(student => student.YearLevel == yearLevel.Level && student.LeavingComponent.LeftSchool
                && student.LeavingComponent.LeaveType == LeaveType.SELECTED_DROP_OUT);
        }

        /// <summary>
        /// The base count and a share of the school's prestige, a larger share with each level of
        /// the student limit research.
        /// </summary>
        private static int ComputeInterestedStudents()
        {
            float multiplier = !ResearchUtils.IsLocked("StudentLimitLevel3") ? STUDENT_MULTIPLIER_LEVEL_3.Value
                : !ResearchUtils.IsLocked("StudentLimitLevel2") ? STUDENT_MULTIPLIER_LEVEL_2.Value
                : STUDENT_MULTIPLIER.Value;
            return BASE_STUDENTS.Value + Mathf.RoundToInt(GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute() * multiplier);
        }

        private void AddTransfereeStudents(AddTransfereeStudents parameter)
        {
            YearLevel.Convert(parameter.yearLevel);
            for (int i = 0; i < parameter.studentCount; i++)
            {
                Student student = Create(parameter.yearLevel, parameter.useSpawnPosition ? ResolvePosition(parameter.spawnPosition) : ResolveArrivalPosition());
                if (parameter.isDelinquent)
                {
                    student.Delinquency.SetType(DelinquencyType.Convert(parameter.delinquencyType));
                }
                Seat(student);
            }
            GameSignals.SCHOOL_POPULATION_CHANGED.Dispatch(new SchoolPopulationChanged());
        }

        private Student Create(int yearLevel, Vector3 position)
        {
            Gender gender = Random.Range(0, 2) == 0 ? Gender.MALE : Gender.FEMALE;
            bool male = gender == Gender.MALE;
            return Create(idGenerator.Generate(), yearLevel, position, gender, Random.Range(0.45f, 0.55f),
                PickFrom(male ? maleFirstNames : femaleFirstNames) + " " + PickFrom(lastNames),
                new[] { PickFrom(faceSetIds), PickFrom(male ? maleHeadSetIds : femaleHeadSetIds), PickFrom(male ? maleBodySetIds : femaleBodySetIds) },
                PickFrom(academicTraits), PickFrom(personalityTraits));
        }

        /// <summary>
        /// A student of the pool with what it is: its id, level, place, gender, speed, name, parts
        /// (face, head and body sets) and traits.
        /// </summary>
        private Student Create(int studentId, int yearLevel, Vector3 position, Gender gender, float moveSpeed, string name, string[] parts, string academicTrait, string personalityTrait)
        {
            GameObject go = objectPool.Request(STUDENT_PREFAB);
            ResetCommonComponents(go);
            go.name = STUDENT_PREFAB + studentId;
            go.transform.position = position;

            var character = go.GetRequiredComponent<Character>();
            character.Gender = gender;
            character.MoveSpeed = moveSpeed;
            character.CharacterName = name;
            go.GetRequiredComponent<CharacterView>().SetParts(parts[0], parts[1], parts[2]);

            var student = go.GetRequiredComponent<Student>();
            student.Init(studentId, yearLevel, academicTrait, personalityTrait);
            student.Schedule.RememberTime(GameQueries.GET_HOUR.Execute());
            Add(student);
            allStudents.Add(studentId, student);
            return student;
        }

        private static string PickFrom(string[] choices)
        {
            return choices[Random.Range(0, choices.Length)];
        }

        /// <summary>
        /// Students come in through the lot's entrance: a tile of the first enter/exit zone, or
        /// the world's origin while there is none.
        /// </summary>
        private static Vector3 ResolveArrivalPosition()
        {
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(ZoneType.ENTER_EXIT.Id);
            return zones.Count > 0 ? ResolvePosition(zones[0].GetRandomPosition()) : VectorUtils.ZERO;
        }

        private static Vector3 ResolvePosition(Common.Math.IntVector2 tilePosition)
        {
            Tile tile = tilePosition.ResolveTile();
            return tile != null ? tile.Cell.bottomCenterWorldPosition : VectorUtils.ZERO;
        }

        /// <summary>
        /// Takes a seat for the student in the usable classroom of its level with the most free
        /// seats; with none free, it is left without a classroom.
        /// </summary>
        private static void Seat(Student student)
        {
            Classroom chosen = null;
            foreach (Classroom classroom in QueryManager.Query<GetAllClassrooms, IReadOnlyList<Classroom>>(GetAllClassrooms.INSTANCE))
            {
                if (classroom.Valid && classroom.YearLevel == student.YearLevel && classroom.FreeSeat > 0
                    && (chosen == null || classroom.FreeSeat > chosen.FreeSeat))
                {
                    chosen = classroom;
                }
            }

            if (chosen == null)
            {
                student.ClearClassroomSlot();
                return;
            }

            chosen.GetEmptySlot().Match(slot =>
            {
                slot.Reserve(student.StudentId);
                student.AssignClass(chosen, slot);
            });
        }

        private void ExpelRandomStudents(StudentLeaveParameter parameter)
        {
            SendAwayRandomStudents(parameter, LeaveType.EXPEL);
        }

        private void FlagRandomStudentsToLeave(StudentLeaveParameter parameter)
        {
            SendAwayRandomStudents(parameter, LeaveType.EXCLUDED);
        }

        private void SendAwayRandomStudents(StudentLeaveParameter parameter, LeaveType leaveType)
        {
            PickRandomStudents(parameter.count, parameter.genderIndex, false);
            foreach (Student student in candidates)
            {
                StudentUtils.LeaveSchool(student, parameter.shouldDispatchNotification, leaveType);
            }
            candidates.Clear();
        }

        /// <summary>
        /// A dropout leaves the school, and counts among its year level's dropouts.
        /// </summary>
        private void ProcessDropout(StudentInfo info)
        {
            StudentUtils.LeaveSchool(allStudents.Find(info.studentId), false, LeaveType.SELECTED_DROP_OUT);
        }

        /// <summary>
        /// A random student in school loses all its satisfaction with a random need and will drop
        /// out over it (its agent does the dropping out).
        /// </summary>
        private void ForceDropout()
        {
            PickRandomStudents(1, Option<int>.NONE, false);
            foreach (Student student in candidates)
            {
                student.Satisfaction.AddSatisfactionValueById(Random.Range(0, SatisfactionNeedType.ALL.Length), -SatisfactionComponentDataWrapper.FULL);
                student.LeavingComponent.LeaveType = LeaveType.SELECTED_DROP_OUT;
                student.ForceReplan();
            }
            candidates.Clear();
        }

        private void SetDelinquents(SetDelinquents parameter)
        {
            DelinquencyType type = DelinquencyType.Convert(parameter.delinquencyType);
            PickRandomStudents(parameter.count, parameter.genderIndex, true);
            foreach (Student student in candidates)
            {
                student.Delinquency.SetType(type);
            }
            candidates.Clear();
        }

        /// <summary>
        /// Up to the count of students in school, at random, of the gender when one is given and,
        /// when asked, who are not delinquents yet; they are left in candidates.
        /// </summary>
        private void PickRandomStudents(int count, Option<int> genderIndex, bool notDelinquent)
        {
            candidates.Clear();
            for (int i = 0; i < CharacterCount; i++)
            {
                Student student = GetCharacterByIndex(i);
                if (student.LeavingComponent.LeftSchool || (notDelinquent && student.Delinquency.Active))
                {
                    continue;
                }
                if (genderIndex.IsSome && !genderIndex.Equals(student.Character.Gender.Index))
                {
                    continue;
                }
                candidates.Add(student);
            }

            // Moves a random pick to the front until the count is reached, then drops the rest.
            int picked = Mathf.Min(count, candidates.Count);
            for (int i = 0; i < picked; i++)
            {
                int pick = Random.Range(i, candidates.Count);
                (candidates[i], candidates[pick]) = (candidates[pick], candidates[i]);
            }
            candidates.RemoveRange(picked, candidates.Count - picked);
        }

        /// <summary>
        /// A classroom lets the student go (its year level changed).
        /// </summary>
        private void ClearStudentSlot(ClearStudentSlot parameter)
        {
            allStudents.Find(parameter.studentId)?.ClearClassroomSlot();
        }

        /// <summary>
        /// Each student follows its classroom's timetable as the schedule has made it.
        /// </summary>
        private void TakeOnSchedules()
        {
            for (int i = 0; i < CharacterCount; i++)
            {
                TakeOnSchedule(GetCharacterByIndex(i));
            }
        }

        /// <summary>
        /// A student who took a seat follows its classroom's timetable; one without a seat, none.
        /// </summary>
        private void OnStudentSeatChanged(StudentAssignedParameter parameter)
        {
            Student student = allStudents.Find(parameter.id);
            if (student != null)
            {
                TakeOnSchedule(student);
            }
        }

        private static void TakeOnSchedule(Student student)
        {
            if (student.ClassroomZoneId == Student.NO_CLASSROOM)
            {
                student.Schedule.Clear();
                return;
            }
            GetClassroomSchedule.INSTANCE.ClassroomId = student.ClassroomZoneId;
            student.Schedule.TakeOn(QueryManager.Query<GetClassroomSchedule, ScheduleSet>(GetClassroomSchedule.INSTANCE));
            student.Schedule.RememberTime(GameQueries.GET_HOUR.Execute());
        }

        /// <summary>
        /// The students who have left went home; they are taken off the lot.
        /// </summary>
        private void OnDayChanged(ISignalParameters parameters)
        {
            for (int i = CharacterCount - 1; i >= 0; i--)
            {
                Student student = GetCharacterByIndex(i);
                if (student.LeavingComponent.LeftSchool)
                {
                    Remove(student);
                    allStudents.Remove(student.StudentId);
                    student.gameObject.GetRequiredComponent<SwarmItem>().Recycle();
                }
            }
        }

        /// <summary>
        /// A load starts without students: the running game's are taken off the lot.
        /// </summary>
        public override void Load()
        {
            for (int i = CharacterCount - 1; i >= 0; i--)
            {
                Student student = GetCharacterByIndex(i);
                student.ReleaseClassroomSlot();
                Remove(student);
                allStudents.Remove(student.StudentId);
                student.gameObject.GetRequiredComponent<SwarmItem>().Recycle();
            }
        }

        /// <summary>
        /// Saves each student: its id, level, place, what it is like (gender, speed, name, parts,
        /// traits), its delinquency (kind, group and hold), its classroom, its needs, discipline
        /// and learning (points of each subject), its satisfaction, its part in the relationships,
        /// its health and its leaving.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            for (int i = 0; i < CharacterCount; i++)
            {
                Student student = GetCharacterByIndex(i);
                var view = student.GetComponent<CharacterView>();
                Vector3 position = student.transform.position;
                writer.WriteStartElement(STUDENT_PREFAB);
                writer.WriteAttributeString("Id", student.StudentId.ToString());
                writer.WriteAttributeString("YearLevel", student.YearLevel.ToString());
                writer.WriteAttributeString("X", position.x.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Y", position.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Gender", student.Character.Gender.Id);
                writer.WriteAttributeString("MoveSpeed", student.Character.MoveSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Name", student.Character.CharacterName);
                writer.WriteAttributeString("Parts", view.FaceSetId + ";" + view.HeadSetId + ";" + view.BodySetId);
                writer.WriteAttributeString("AcademicTrait", student.GetStudentTrait(StudentTraitType.ACADEMIC));
                writer.WriteAttributeString("PersonalityTrait", student.GetStudentTrait(StudentTraitType.PERSONALITY));
                writer.WriteAttributeString("Delinquency", student.Delinquency.Active ? student.Delinquency.DelinquencyTypeInt.ToString() : string.Empty);
                writer.WriteAttributeString("DelinquencyGroup", student.Delinquency.GroupTypeInt.ToString());
                writer.WriteAttributeString("DelinquencyHold", student.Delinquency.Stat.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Classroom", student.ClassroomZoneId.ToString());
                var needs = new List<string>();
                for (int n = 0; n < student.Needs.Count; n++)
                {
                    needs.Add(student.Needs.GetNeedAt(n).Value.ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteAttributeString("Needs", string.Join(";", needs));
                writer.WriteAttributeString("Discipline", student.Discipline.Value.ToString(CultureInfo.InvariantCulture));
                var learning = new List<string>();
                foreach (SubjectLearningData subject in student.SubjectLearning.Subjects)
                {
                    learning.Add(subject.Subject + ":" + subject.Points.ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteAttributeString("Learning", string.Join(";", learning));
                student.Satisfaction.Serialize(writer);
                student.StudentRelationshipActor.Serialize(writer);
                student.Health.Serialize(writer);
                student.LeavingComponent.Serialize(writer);
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                int studentId = child.GetAttributeAsInt("Id");
                idGenerator.SaveGenerated(studentId);
                Student student = Create(studentId, child.GetAttributeAsInt("YearLevel"),
                    new Vector3(child.GetAttributeAsFloat("X"), child.GetAttributeAsFloat("Y")), Gender.Convert(child.GetAttribute("Gender")),
                    child.GetAttributeAsFloat("MoveSpeed"), child.GetAttribute("Name"), child.GetAttribute("Parts").Split(';'),
                    child.GetAttribute("AcademicTrait"), child.GetAttribute("PersonalityTrait"));
                if (!string.IsNullOrEmpty(child.GetAttribute("Delinquency")))
                {
                    student.Delinquency.SetType(DelinquencyType.Convert(child.GetAttributeAsInt("Delinquency")));
                    // Back in its group, with its hold worn down as far as it was.
                    student.Delinquency.SetGroupType(child.GetAttributeAsInt("DelinquencyGroup"));
                    student.Delinquency.WearDown(Delinquency.FULL_STAT - child.GetAttributeAsFloat("DelinquencyHold"));
                }
                string[] needs = child.GetAttribute("Needs").Split(';');
                for (int n = 0; n < needs.Length; n++)
                {
                    student.Needs.GetNeedAt(n).Value = float.Parse(needs[n], CultureInfo.InvariantCulture);
                }
                student.Discipline.Value = child.GetAttributeAsFloat("Discipline");
                foreach (string learning in child.GetAttribute("Learning").Split(';'))
                {
                    string[] subjectAndPoints = learning.Split(':');
                    student.SubjectLearning.GetLearningData(subjectAndPoints[0]).Points = float.Parse(subjectAndPoints[1], CultureInfo.InvariantCulture);
                }
                student.Satisfaction.Deserialize(child);
                student.StudentRelationshipActor.Deserialize(child);
                Classroom classroom = ClassroomManager.GetClassroomWithZoneId(child.GetAttributeAsInt("Classroom"));
                if (classroom == null)
                {
                    student.ClearClassroomSlot();
                }
                else
                {
                    classroom.GetEmptySlot().Match(slot =>
                    {
                        slot.Reserve(studentId);
                        student.AssignClass(classroom, slot);
                    });
                }
                // Once seated: a student who had left gives its seat up again.
                student.Health.Deserialize(child);
                student.LeavingComponent.Deserialize(child);
            }
            // The other parties are found once every student is back.
            for (int i = 0; i < CharacterCount; i++)
            {
                StudentRelationshipActorComponent actor = GetCharacterByIndex(i).StudentRelationshipActor;
                actor.LinkLoadedOtherParty(allStudents.Find(actor.OtherPartyId));
            }
            GameSignals.SCHOOL_POPULATION_CHANGED.Dispatch(new SchoolPopulationChanged());
        }
    }
}
