using Common;

namespace Game
{
    /// <summary>
    /// A teacher of the school, the component on a teacher character: its id, the data it was
    /// hired with (degree, trait, salary), its abilities, the department (subject) it teaches for,
    /// and its day: the classes of its schedule. It is in a classroom while its schedule has it
    /// teach a class there.
    /// </summary>
    public class Teacher : AcademiaComponent, IRecyclable
    {
        public const int NO_CLASSROOM = ScheduleEntry.NO_CLASSROOM;

        private Character character;
        private Schedule schedule;
        private TeacherAbilities abilities;
        private SwarmItem swarm;

        private void Awake()
        {
            character = GetRequiredComponent<Character>();
            schedule = GetRequiredComponent<Schedule>();
            abilities = GetRequiredComponent<TeacherAbilities>();
            swarm = GetRequiredComponent<SwarmItem>();
        }

        public override void ResetStates()
        {
            Id = 0;
            Data = null;
            AssignedDepartment = null;
            DetentionClassroomId = NO_CLASSROOM;
        }

        public void Init(int id, TeacherData data)
        {
            Id = id;
            Data = data;
            TraitData = data.Trait;
            abilities.Init(data.Abilities);
            AssignedDepartment = data.BestSubject;
        }

        public void Recycle()
        {
            swarm.Recycle();
        }

        public int Id { get; private set; }

        public TeacherData Data { get; private set; }

        public string CharacterName => character.CharacterName;

        public Character Character => character;

        public Schedule Schedule => schedule;

        public TeacherAbilities Abilities => abilities;

        public TeacherTrait.Type Trait => TraitData.TraitType;

        /// <summary>
        /// Its trait: the one it was hired with, until a training changes it.
        /// </summary>
        public TeacherTrait TraitData { get; set; }

        public TeacherDegree Degree => Data.Degree;

        public int DailySalary => Data.DailySalary;

        /// <summary>
        /// The subject whose classes it teaches.
        /// </summary>
        public string AssignedDepartment { get; set; }

        /// <summary>
        /// The zone id of the classroom whose detention it holds; NO_CLASSROOM for none.
        /// </summary>
        public int DetentionClassroomId { get; set; } = NO_CLASSROOM;

        /// <summary>
        /// The zone id of the classroom where its schedule has it teach now; NO_CLASSROOM when it
        /// has no class now.
        /// </summary>
        public int ClassroomZoneId
        {
            get
            {
                ScheduleEntry entry = schedule.ResolveCurrentSchedule();
                return entry == null ? NO_CLASSROOM : entry.ClassroomZoneId;
            }
        }

        public bool HasClassroom => ClassroomZoneId != NO_CLASSROOM;
    }
}
