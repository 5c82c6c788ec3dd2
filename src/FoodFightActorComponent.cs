/*
 * Holds one student's food-fight state and links an attacker to its victim. ResolveVictim picks a
 * victim in one of two ways: it looks the student up again from the stored id, or it runs
 * FindVictim over the slots of the schedule's first classroom. UpdateVictimValues then copies the
 * chosen student's id and component into this one. NotifyVictim writes the reverse link into the
 * victim's component, flags it as the victim and makes it replan, and the food-fight
 * considerations, conditions and actions read these flags. ResetStates puts all per-fight values
 * back to their empty state.
 */
using System.Collections.Generic;
using Common;

namespace Game
{
    public class FoodFightActorComponent : SignalHandlerAcademiaComponent
    {
        #region Serialized

        public Option<Student> VictimStudent
        {
            get => victimStudent;
            set => victimStudent = value;
        }

        public Schedule Schedule => schedule;

        public bool IsInPosition
        {
            get => isInPosition;
            set => isInPosition = value;
        }

        public Option<FoodFightActorComponent> VictimFoodFightActorComponent => victimFoodFightActorComponent;

        #endregion

        #region Non Serialized

        public Delinquency Delinquency => delinquency;
        public Character Character => character;

        public bool HasVictim
        {
            get => hasVictim;
            set => hasVictim = value;
        }

        public bool IsVictim => isVictim;

        public int CafeteriaZoneId => cafeteriaZoneId;

        /// <summary>
        /// Largest tile travel distance from this actor to a candidate that FindVictim will still
        /// accept.
        /// </summary>
        private const int MAX_VICTIM_DISTANCE = 5;

        private Delinquency delinquency;
        private Character character;
        private Student student;
        /// <summary>
        /// -1 means no victim is stored; any id of zero or more lets ResolveVictim look that
        /// student up again.
        /// </summary>
        private int victimStudentId = -1;
        private bool hasVictim;
        private Option<Student> victimStudent;
        private IOptionMatcher<Student> victimStudentMatcher;
        private Schedule schedule;
        private bool isVictim;
        private bool isInPosition;
        /// <summary>
        /// Stays -1 until NotifyVictim supplies a cafeteria zone.
        /// </summary>
        private int cafeteriaZoneId = -1;
        private Option<FoodFightActorComponent> victimFoodFightActorComponent;
        private IOptionMatcher<FoodFightActorComponent> victimFoodFightActorComponentMatcher;

        /// <summary>
        /// Reused buffer for FindVictim's copy of the classroom slots, created on first use.
        /// </summary>
        private List<StudentSlot> studentSlots;

        #endregion
        /// <summary>
        /// Caches the sibling components that the rest of the class reads, including the Student
        /// whose id marks this actor's own seat.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            student = gameObject.GetRequiredComponent<Student>();
            character = gameObject.GetRequiredComponent<Character>();
            delinquency = gameObject.GetRequiredComponent<Delinquency>();
            schedule = gameObject.GetRequiredComponent<Schedule>();
        }

        public void ResolveVictim()
        {
            // A stored id is tried first; if the lookup yields a student, that choice is kept and
            // no new search runs.
            if (victimStudentId >= 0)
            {
                GetStudentWithId.INSTANCE.StudentId = victimStudentId;
                victimStudent = Option<Student>.Some(QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE));
                if (victimStudent.IsSome)
                {
                    return;
                }
            }

            // If there is no schedule entry, or no first classroom entry with a zone id, there is
            // no classroom to search and the victim fields are left as they are.
            if (schedule.FirstEntry == null)
            {
                return;
            }

            ScheduleEntry firstEntry = schedule.FirstClassroomEntry;
            if (firstEntry == null || firstEntry.ClassroomZoneId < 0)
            {
                return;
            }

            Classroom classroom = ClassroomManager.GetClassroomWithZoneId(firstEntry.ClassroomZoneId);
            if (classroom == null)
            {
                UnityEngine.Debug.LogError("Classroom not resolved: " + firstEntry.ClassroomZoneId);
                return;
            }

            // UpdateVictimValues then copies the found student's id and component into this actor.
            victimStudent = FindVictim(classroom);
            UpdateVictimValues();
        }

        public void UpdateVictimValues()
        {
            // The matcher is built once and reused; its delegate writes hasVictim, victimStudentId
            // and victimFoodFightActorComponent from whichever student victimStudent holds when it
            // is matched.
            if (victimStudentMatcher == null)
            {
                victimStudentMatcher = new DelegateOptionMatcher<Student>(
                    student =>
                    {
                        FoodFightActorComponent foodFightActorComponent = student.GetComponent<FoodFightActorComponent>();
                        hasVictim = true;
                        victimStudentId = student.StudentId;
                        victimFoodFightActorComponent = Option<FoodFightActorComponent>.Some(foodFightActorComponent);
                    }
                );
            }

            victimStudent.Match(victimStudentMatcher);
        }

        private Option<Student> FindVictim(Classroom classroom)
        {
            int slotCount = classroom.SlotCount;
            if (classroom == null || slotCount == 0)
            {
                return Option<Student>.NONE;
            }

            // The search begins at a random slot and walks forward, wrapping to 0, so different
            // calls can start from different seats.
            int index = UnityEngine.Random.Range(0, slotCount);

            if (studentSlots == null)
            {
                studentSlots = new List<StudentSlot>();
            }

            studentSlots.Clear();
            studentSlots.AddRange(classroom.Slots);

            // count runs from 1 to slotCount + 1, so every slot is visited and the starting one
            // twice; with 3 slots and a start at 2 the order is 2, 0, 1, 2.
            int count = 0;
            do
            {
                count++;
                if (index >= slotCount)
                {
                    index = 0;
                }

                StudentSlot slot = studentSlots[index];
                index++;

                // Only seats reserved by another student are candidates. The candidate must be
                // found, both tiles must resolve and the travel distance must be at most
                // MAX_VICTIM_DISTANCE; otherwise the loop moves on to the next slot.
                if (slot.Reserved && slot.ReserveeStudentId != student.StudentId)
                {
                    GetStudentWithId.INSTANCE.StudentId = slot.ReserveeStudentId;
                    Student candidate = QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE);
                    if (candidate == null)
                    {
                        continue;
                    }

                    Tile myTile = TileUtils.ResolveTile(Character.WorldPosition);
                    if (myTile == null)
                    {
                        continue;
                    }

                    Tile candidateTile = TileUtils.ResolveTile(candidate.Character.WorldPosition);
                    if (candidateTile == null)
                    {
                        continue;
                    }

                    if (TileUtils.TravelDistance(myTile.Position, candidateTile.Position) > MAX_VICTIM_DISTANCE)
                    {
                        continue;
                    }

                    return Option<Student>.Some(candidate);
                }
            } while (count <= slotCount);

            return Option<Student>.NONE;
        }

        public void NotifyVictim(int cafeteriaZoneId)
        {
            // The zone is stored first because the cached matcher reads this.cafeteriaZoneId
            // rather than the argument, so each call passes its own zone on to the victim.
            this.cafeteriaZoneId = cafeteriaZoneId;
            if (victimFoodFightActorComponentMatcher == null)
            {
                victimFoodFightActorComponentMatcher =
                    new DelegateOptionMatcher<FoodFightActorComponent>(
                    victim =>
                    {
                        // Writes the reverse link: the victim now points back at this student and
                        // is flagged IsVictim and HasVictim. Its goal selector is then cleared and
                        // replanned so the new flags are picked up.
                        victim.cafeteriaZoneId = this.cafeteriaZoneId;
                        victim.victimStudent = Option<Student>.Some(student);
                        victim.victimStudentId = student.StudentId;
                        victim.isVictim = true;
                        victim.hasVictim = true;
                        victim.student.GoalSelector.ClearAndReplan();
                    }
                );
            }

            victimFoodFightActorComponent.Match(victimFoodFightActorComponentMatcher);
        }

        public override void ResetStates()
        {
            // Clears every per-fight value; the slot buffer and the two matchers are kept and
            // reused.
            base.ResetStates();
            isInPosition = false;
            victimStudent = Option<Student>.NONE;
            victimStudentId = -1;
            isVictim = false;
            hasVictim = false;
            cafeteriaZoneId = -1;
            victimFoodFightActorComponent = Option<FoodFightActorComponent>.NONE;
        }
    }
}
