using System.Collections.Generic;
using Common;
using Game.Traits;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A student of the school, the component on a student character: its id, year level and
    /// classroom seat, what it is like (needs, health, motivation, discipline, learning,
    /// satisfaction, delinquency and traits), its leaving and its rides on the school bus. Taking a
    /// seat and giving one up are told through STUDENT_ASSIGNED and STUDENT_UNASSIGNED.
    /// </summary>
    public class Student : AcademiaComponent
    {
        public const int NO_CLASSROOM = -1;

        private static readonly FloatGameVariable BASE_MOTIVATION = new FloatGameVariable("BaseStudentMotivation");
        private static readonly FloatGameVariable BASE_DISCIPLINE = new FloatGameVariable("BaseStudentDiscipline");

        /// <summary>
        /// The needs that every student has, by name.
        /// </summary>
        [SerializeField]
        private string[] needNames;

        private readonly Dictionary<StudentTraitType, string> traits = new Dictionary<StudentTraitType, string>();

        private Character character;
        private CharacterView view;
        private GoalSelector goalSelector;
        private Schedule schedule;
        private Health health;
        private Delinquency delinquency;
        private StudentLeavingComponent leavingComponent;
        private SchoolBusRider schoolBusRider;
        private ThoughtBubbleHandler thoughtBubbleHandler;
        private SatisfactionComponentDataWrapper satisfaction;
        private StudentRelationshipActorComponent relationshipActor;
        private StudentSlot slot;

        private void Awake()
        {
            Assertion.Assert(needNames != null && needNames.Length > 0, "A student needs needs");
            character = GetRequiredComponent<Character>();
            view = GetRequiredComponent<CharacterView>();
            goalSelector = GetRequiredComponent<GoalSelector>();
            schedule = GetRequiredComponent<Schedule>();
            health = GetRequiredComponent<Health>();
            delinquency = GetRequiredComponent<Delinquency>();
            leavingComponent = GetRequiredComponent<StudentLeavingComponent>();
            schoolBusRider = GetRequiredComponent<SchoolBusRider>();
            thoughtBubbleHandler = GetRequiredComponent<ThoughtBubbleHandler>();
            SubjectLearning = GetRequiredComponent<SubjectLearning>();
            satisfaction = GetRequiredComponent<SatisfactionComponentDataWrapper>();
            relationshipActor = GetRequiredComponent<StudentRelationshipActorComponent>();
            CameraFollowFocusResolver = new CameraFollowFocusResolver(character);
        }

        public Transform SelfTransform => transform;

        public override void ResetStates()
        {
            StudentId = 0;
            YearLevel = Game.YearLevel.FRESHMEN.Level;
            ClassroomZoneId = NO_CLASSROOM;
            slot = null;
            traits.Clear();
        }

        /// <summary>
        /// Sets up a student who comes to the school: its needs and satisfaction are full, it has
        /// learned nothing yet and it has no seat.
        /// </summary>
        public void Init(int studentId, int yearLevel, string academicTrait, string personalityTrait)
        {
            StudentId = studentId;
            YearLevel = yearLevel;
            traits[StudentTraitType.ACADEMIC] = academicTrait;
            traits[StudentTraitType.PERSONALITY] = personalityTrait;
            Needs = new CharacterNeeds(needNames, health);
            Motivation = new Motivation(BASE_MOTIVATION.Value);
            Discipline = new Discipline(BASE_DISCIPLINE.Value, delinquency);
            SubjectLearning.Clear();
        }

        public int StudentId { get; private set; }

        /// <summary>
        /// One-based, as in YearLevel.Level; past the last level once it has graduated.
        /// </summary>
        public int YearLevel { get; private set; }

        public bool Graduated => YearLevel > Game.YearLevel.ALL.Length;

        /// <summary>
        /// The zone id of its classroom; NO_CLASSROOM while it has no seat.
        /// </summary>
        public int ClassroomZoneId { get; private set; } = NO_CLASSROOM;

        public Character Character => character;

        public ThoughtBubbleHandler ThoughtBubbleHandler => thoughtBubbleHandler;

        /// <summary>
        /// Whether it has a seat in a classroom.
        /// </summary>
        public bool HasClass => ClassroomZoneId != NO_CLASSROOM;

        /// <summary>
        /// Whether it is unhappy with something: its least satisfied need is at or below its
        /// threshold.
        /// </summary>
        public bool ShouldShowUnhappyThought
        {
            get
            {
                SatisfactionNeed lowest = Satisfaction.LowestNeed;
                return lowest.Value <= lowest.Threshold;
            }
        }

        /// <summary>
        /// Thinks of what it is least satisfied with.
        /// </summary>
        public void ShowUnhappyThought()
        {
            thoughtBubbleHandler.Show(SatisfactionNeedType.Convert(Satisfaction.LowestNeed.EnumId).StringId, false);
        }

        public CharacterView View => view;

        public GoalSelector GoalSelector => goalSelector;

        public Schedule Schedule => schedule;

        public Health Health => health;

        public Delinquency Delinquency => delinquency;

        public StudentLeavingComponent LeavingComponent => leavingComponent;

        public bool IsLeavingOrLeft => leavingComponent.LeftSchool;

        public SchoolBusRider SchoolBusRider => schoolBusRider;

        public CharacterNeeds Needs { get; private set; }

        public Motivation Motivation { get; private set; }

        public Discipline Discipline { get; private set; }

        public SubjectLearning SubjectLearning { get; private set; }

        public SatisfactionComponentDataWrapper Satisfaction => satisfaction;

        public StudentRelationshipActorComponent StudentRelationshipActor => relationshipActor;

        /// <summary>
        /// Focuses a notification about the student: the camera follows it.
        /// </summary>
        public INotificationFocusResolver CameraFollowFocusResolver { get; private set; }

        /// <summary>
        /// Drops what it is doing and plans again for its goals.
        /// </summary>
        public void Replan()
        {
            goalSelector.ClearAndReplan();
        }

        /// <summary>
        /// The term of its trait of the kind.
        /// </summary>
        public string GetStudentTrait(StudentTraitType type)
        {
            return traits[type];
        }

        /// <summary>
        /// Drops what it is doing and plans for its goals again.
        /// </summary>
        public void ForceReplan()
        {
            goalSelector.ClearAndReplan();
        }

        /// <summary>
        /// It takes the seat of the classroom, which holds it for the student already.
        /// </summary>
        public void AssignClass(Classroom classroom, StudentSlot slot)
        {
            Assertion.Assert(slot.ReserveeStudentId == StudentId, "The seat is held for another student");
            this.slot = slot;
            ClassroomZoneId = classroom.ZoneId;
            GameSignals.STUDENT_ASSIGNED.Dispatch(new StudentAssignedParameter(StudentId, YearLevel));
        }

        /// <summary>
        /// It gives up its seat, if it has one, and is left without a classroom.
        /// </summary>
        public void ClearClassroomSlot()
        {
            ReleaseClassroomSlot();
            GameSignals.STUDENT_UNASSIGNED.Dispatch(new StudentAssignedParameter(StudentId, YearLevel));
        }

        /// <summary>
        /// Gives up its seat without telling the others, as it leaves the school.
        /// </summary>
        internal void ReleaseClassroomSlot()
        {
            if (slot != null && slot.ReserveeStudentId == StudentId)
            {
                slot.Release();
            }
            slot = null;
            ClassroomZoneId = NO_CLASSROOM;
        }
    }
}
