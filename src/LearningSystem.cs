/*
 * ECS system that, every ten in-game minutes from 8:00 to 16:59, gives each eligible student
 * learning points in the subject of the current schedule entry. OnUpdate lazily finds the single
 * LearningSystemData and DayTimer, asks ShouldProcess whether a new segment has begun, advances
 * lastSegment, then runs Process over all Student entities. Each student must pass a chain of
 * filters. Learn then rolls performance and either scales the points by the bonus-spot multiplier
 * inside the learning venue or by a penalty outside it. lastSegment lives on the
 * LearningSystemData component, which serializes it, rather than on this system.
 */
using System.Xml;
using Common;
using Common.Xml;
using Game.CharacterGlue;
using Unity.Entities;
using UnityEngine;
using Zone = Game.Zone;

namespace Game
{
    public class LearningSystem : ComponentSystem
    {
        private EntityQuery dayTimerQuery;
        private EntityQuery systemDataQuery;
        private EntityQuery mainQuery;
        /// <summary>
        /// Separate from LearnInClass's field of the same name, but uses the same negative sentinel
        /// and the same LearningPointsPerDay / 5 formula.
        /// </summary>
        private static float LEARNING_POINTS_PER_SEGMENT = float.MinValue;
        /// <summary>
        /// Zero here, so a failed roll earns nothing at all, inside or outside the venue.
        /// </summary>
        private const float BASE_LEARNING = 0f;
        /// <summary>
        /// Named game variables are read through Value at the moment of use, not cached.
        /// </summary>
        private static readonly FloatGameVariable STUDENT_LEARNING_PENALTY = new FloatGameVariable("StudentLearningPenalty");
        private static readonly FloatGameVariable SPECIAL_ZONE_LEARNING_SPOT_MULTIPLIER = new FloatGameVariable("SpecialZoneLearningSpotMultiplier");

        private TileGrid grid;
        
        private const int START_HOUR_CHECK = 8;
        private const int END_HOUR_CHECK = 16;
        /// <summary>
        /// Splits each hour into six segments starting at minutes 0, 10, 20, 30, 40 and 50; segment
        /// 0 only resets and never awards points.
        /// </summary>
        private const int MINUTES_PER_SEGMENT = 10;

        private LearningSystemData systemData;
        private DayTimer dayTimer;
        
        private EntityQueryBuilder.F_C<Student> processForEach;

        protected override void OnCreate()
        {
            dayTimerQuery = GetEntityQuery(typeof(DayTimer));
            systemDataQuery = GetEntityQuery(typeof(LearningSystemData));
            mainQuery = GetEntityQuery(typeof(Student));

            processForEach = Process;
        }

        protected override void OnUpdate()
        {
            // Prepare is retried on every update until both objects exist; until then the system
            // does nothing.
            if (systemData == null || dayTimer == null)
            {
                if (!Prepare())
                {
                    return;
                }
            }

            if (!ShouldProcess())
            {
                return;
            }

            // Advances by exactly one, not to the current index. If the timer lands on minute 30
            // after skipping minute 20, lastSegment goes from 1 to 2 and then to 3 on the next
            // update still at minute 30, so that segment is processed twice.
            systemData.lastSegment++;

            Process();
        }

        private bool Prepare()
        {
            // Only the first LearningSystemData is used; any others are ignored.
            var systemDataArray = systemDataQuery.ToComponentArray<LearningSystemData>();
            if (systemDataArray.Length == 0)
            {
                return false;
            }

            systemData = systemDataArray[0];
            Assertion.AssertNotNull(systemData);
            
            var dayTimers = dayTimerQuery.ToComponentArray<DayTimer>();
            if (dayTimers.Length == 0)
            {
                return false;
            }

            dayTimer = dayTimers[0];
            Assertion.AssertNotNull(dayTimer);

            return true;
        }
        
        private bool ShouldProcess()
        {
            var currentHour = dayTimer.Hour;
            // Both bounds are inclusive, so hour 16 still has segments at 16:10 through 16:50.
            if (START_HOUR_CHECK <= currentHour && currentHour <= END_HOUR_CHECK)
            {
                var currentMinute = dayTimer.Minutes;
                // For example, 14:37 gives index 3.
                var currentSegmentIndex = currentMinute / MINUTES_PER_SEGMENT;

                if (currentSegmentIndex == 0)
                {
                    // Any minute from 0 to 9 resets the counter, so the first processed segment of
                    // each hour is minute 10.
                    systemData.lastSegment = 0; // reset because new hour
                    return false;
                }

                // The minute must be an exact multiple of ten. Example: at 14:30 with lastSegment
                // 2, 3 > 2 passes; at 14:31 the modulo test fails.
                return
                    currentMinute % MINUTES_PER_SEGMENT == 0 && currentSegmentIndex > systemData.lastSegment;
            }

            return false;
        }

        private void Process()
        {
            Entities
                .With(mainQuery)
                .ForEach(processForEach);
        }

        /// <summary>
        /// Any failed check skips the student for this segment. The checks are: an inactive
        /// GameObject, no class, not in school, no schedule entries, a current entry that needs no
        /// class, and skipping class.
        /// </summary>
        private void Process(Student student)
        {
            if (!student.gameObject.activeSelf)
            {
                return;
            }

            if (!student.HasClass)
            {
                return;
            }

            var schedule = student.Schedule;

            if (!schedule.IsInSchool)
            {
                return;
            }

            if (!schedule.HasEntries)
            {
                return;
            }

            if (!schedule.IsCurrentScheduleRequiresClass())
            {
                return;
            }

            if (student.Delinquency.SkippingClass)
            {
                return;
            }

            Learn(schedule, student);
        }

        private void Learn(Schedule schedule, Student student)
        {
            if(LEARNING_POINTS_PER_SEGMENT < 0f)
            {
                LEARNING_POINTS_PER_SEGMENT = StudentManager.LearningPointsPerDay / 5f;
                Assertion.Assert(LEARNING_POINTS_PER_SEGMENT > 0f, null);
            }

            var currentScheduleEntry = schedule.ResolveCurrentSchedule ();
            var learningPoints = ResolveLearningPoints(currentScheduleEntry, student);
            var learning = student.SubjectLearning;

            // Evaluated after the roll, so the roll and the venue check are independent of each
            // other.
            var isInsideLearningVenue = IsInsideLearningVenue(currentScheduleEntry, student);

            if (isInsideLearningVenue)
            {
                if (learning.IsInLearningBonusSpot)
                {
                    // The bonus-spot multiplier applies only inside the venue, and a failed roll
                    // stays 0 regardless.
                    learningPoints *= SPECIAL_ZONE_LEARNING_SPOT_MULTIPLIER.Value;
                }

                learning.AddPoints(currentScheduleEntry.SubjectId, learningPoints);

                // Thoughts appear only inside the venue, even when the roll failed.
                if (student.ShouldShowUnhappyThought)
                {
                    student.ShowUnhappyThought();
                }
                else
                {
                    student.ThoughtBubbleHandler.Show(currentScheduleEntry.SubjectId, false);
                }
            }
            else
            {
                // Outside the venue, points are scaled by the penalty and no thought is shown.
                learning.AddPoints(currentScheduleEntry.SubjectId, learningPoints * STUDENT_LEARNING_PENALTY.Value);
            }
        }

        private bool IsInsideLearningVenue(ScheduleEntry scheduleEntry, Student student)
        {
            // The grid is resolved on first use and then cached for the system's lifetime.
            if (grid == null)
            {
                grid = TileUtils.ResolveTileGrid();
            }

            var currentTile = grid.ResolveTileAtWorld(student.Character.WorldPosition);

            // A missing tile or a tile without a zone counts as outside.
            if (currentTile?.Zone == null)
            {
                return false;
            }

            // A matching special zone wins before the classroom id is compared.
            if (IsInSpecialZone(scheduleEntry, currentTile))
            {
                return true;
            }

            return currentTile.Zone.Id == scheduleEntry.ClassroomZoneId;
        }

        private bool IsInSpecialZone(ScheduleEntry scheduleEntry, Tile currentTile)
        {
            if (scheduleEntry.SpecialZone == null)
            {
                return false;
            }

            // Compares object identity, not zone ids.
            return ReferenceEquals(currentTile.Zone, scheduleEntry.SpecialZone);
        }
        
        private static float ResolveLearningPoints(ScheduleEntry scheduleEntry, Student student)
        {
            var motivation = student.Motivation;
            var roll = UnityEngine.Random.Range (0, 101);

            if (roll > ComputePerformanceCheckValue (scheduleEntry, motivation))
            {
                return BASE_LEARNING;
            }

            return BASE_LEARNING + LEARNING_POINTS_PER_SEGMENT;
        }

        private static float ComputePerformanceCheckValue(ScheduleEntry scheduleEntry, Motivation motivation)
        {
            // Divides by 120 rather than LearnInClass's 100, so a motivation of 100 gives about
            // 41.7.
            var motivationValue = motivation.Value / 120f*50;

            var teacher = TeachersManager.FindTeacher(scheduleEntry);

            // guard for -1, non-existent teacher
            if (teacher == null)
            {
                return motivationValue;
            }

            var subjectId = scheduleEntry.SubjectId;
            var teacherAbility = teacher.Abilities.GetAbility(subjectId);
            Assertion.AssertNotNull(teacherAbility, subjectId, teacher.gameObject);
            var teacherAbilityValue = (teacherAbility.PointWithBonus / 100f*50f);
            // The classroom bonus is added after scaling, then the sum is clamped at 0. Example:
            // ability 60 gives 30, a bonus of -40 gives -10, and the clamp makes it 0, so
            // motivation alone remains.
            teacherAbilityValue += scheduleEntry.Classroom.TeachingBonus;
            teacherAbilityValue = teacherAbilityValue < 0 ? 0 : teacherAbilityValue;

            return motivationValue + teacherAbilityValue;
        }
    }
    
    /// <summary>
    /// Stores LearningSystem's segment counter; the public field is what the system increments, and
    /// the Persist-attributed property wraps it. Serialize and Deserialize hand this instance to
    /// static writer and loader objects built for this type.
    /// </summary>
    public class LearningSystemData : AcademiaComponent
    {
        [Persist(0)]
        public int LastSegment
        {
            get => lastSegment;
            set => lastSegment = value;
        }

        public int lastSegment;

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(LearningSystemData));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(LearningSystemData));

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
