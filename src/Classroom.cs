using System.Collections.Generic;
using Common;

namespace Game
{
    /// <summary>
    /// A classroom: a zone of the classroom kind, the seats of its student chairs, the year level
    /// it teaches and whether it is a detention room (and who holds its detention). Its class is
    /// the students who hold its seats. It can hold classes while its zone has every object it
    /// needs. Its observers (its timetable's row) are told when its name or year level changes.
    /// </summary>
    public class Classroom
    {
        public const string CHAIR = "StudentChair";

        private static readonly IntGameVariable BASE_TEACHING_BONUS = new IntGameVariable("ClassroomBaseTeachingBonus");
        private static readonly IntGameVariable STUDENTS_PER_TEACHING_BONUS_POINT = new IntGameVariable("ClassroomStudentsPerTeachingBonusPoint");

        public const int NO_DETENTION_TEACHER = -1;

        private readonly List<StudentSlot> slots = new List<StudentSlot>();
        private readonly List<IClassroomObserver> observers = new List<IClassroomObserver>();
        private int yearLevel;

        public Classroom(Zone zone)
        {
            Zone = zone;
            YearLevel = Game.YearLevel.FRESHMEN.Level;
        }

        public Zone Zone { get; }

        public int ZoneId => Zone.Id;

        /// <summary>
        /// The name the player gave its zone, or the kind's name with the zone's number.
        /// </summary>
        public string Name
        {
            get => string.IsNullOrEmpty(Zone.Name) ? LocalizationCenter.GetTranslation(Zone.Type) + " " + ZoneId : Zone.Name;
            set
            {
                Zone.Name = value;
                foreach (IClassroomObserver observer in observers)
                {
                    observer.OnNameChanged(Name);
                }
            }
        }

        /// <summary>
        /// One-based, as in YearLevel.Level.
        /// </summary>
        public int YearLevel
        {
            get => yearLevel;
            set
            {
                yearLevel = value;
                foreach (IClassroomObserver observer in observers)
                {
                    observer.OnYearChanged(value);
                }
            }
        }

        /// <summary>
        /// The id of the teacher who holds its detention; NO_DETENTION_TEACHER while none does.
        /// </summary>
        public int DetentionTeacher { get; set; } = NO_DETENTION_TEACHER;

        /// <summary>
        /// Tells the observer of its name and year level changes from now on (once, however often
        /// it is added).
        /// </summary>
        public void AddObserver(IClassroomObserver observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public string YearLevelDescription => Game.YearLevel.Convert(YearLevel).LocalizedDescription;

        /// <summary>
        /// Whether it also holds detention after classes.
        /// </summary>
        public bool IsDetentionRoom { get; set; }

        public IReadOnlyList<StudentSlot> Slots => slots;

        public bool Valid => Zone.IsUsable;

        public int SlotCount => slots.Count;

        /// <summary>
        /// The students who hold its seats.
        /// </summary>
        public int ClassSize
        {
            get
            {
                int size = 0;
                foreach (StudentSlot slot in slots)
                {
                    if (slot.Reserved)
                    {
                        size++;
                    }
                }
                return size;
            }
        }

        public int FreeSeat => SlotCount - ClassSize;

        /// <summary>
        /// What teaching in the room adds to a teacher's ability: the base bonus, less a point for
        /// each so many students in the class, and never below zero.
        /// </summary>
        public int TeachingBonus => System.Math.Max(0, BASE_TEACHING_BONUS.Value - ClassSize / STUDENTS_PER_TEACHING_BONUS_POINT.Value);

        public bool HasStudents()
        {
            return ClassSize > 0;
        }

        /// <summary>
        /// The id of the student in the first held seat; the class must have students.
        /// </summary>
        public int GetFirstReservedStudent()
        {
            foreach (StudentSlot slot in slots)
            {
                if (slot.Reserved)
                {
                    return slot.ReserveeStudentId;
                }
            }
            Assertion.Assert(false, "The classroom has no students");
            return 0;
        }

        public Option<StudentSlot> GetEmptySlot()
        {
            foreach (StudentSlot slot in slots)
            {
                if (!slot.Reserved)
                {
                    return Option<StudentSlot>.Some(slot);
                }
            }
            return Option<StudentSlot>.NONE;
        }

        /// <summary>
        /// Gives a seat to each student chair of its zone that has none, and takes away the seats
        /// of the chairs that are gone. The ids of the students who held those seats are added to
        /// the list.
        /// </summary>
        internal void UpdateSlots(List<int> unseatedStudentIds)
        {
            IReadOnlyList<ObjectData> chairs = Zone.GetObjects(CHAIR);
            for (int i = slots.Count - 1; i >= 0; i--)
            {
                StudentSlot slot = slots[i];
                if (chairs != null && Contains(chairs, slot.Chair))
                {
                    continue;
                }
                if (slot.Reserved)
                {
                    unseatedStudentIds.Add(slot.ReserveeStudentId);
                }
                slots.RemoveAt(i);
            }

            if (chairs == null)
            {
                return;
            }
            foreach (ObjectData chair in chairs)
            {
                if (FindSlot(chair) == null)
                {
                    slots.Add(new StudentSlot(chair));
                }
            }
        }

        /// <summary>
        /// The ids of the students who hold its seats.
        /// </summary>
        internal void GetStudentIds(List<int> studentIds)
        {
            foreach (StudentSlot slot in slots)
            {
                if (slot.Reserved)
                {
                    studentIds.Add(slot.ReserveeStudentId);
                }
            }
        }

        private StudentSlot FindSlot(ObjectData chair)
        {
            foreach (StudentSlot slot in slots)
            {
                if (slot.Chair == chair)
                {
                    return slot;
                }
            }
            return null;
        }

        private static bool Contains(IReadOnlyList<ObjectData> chairs, ObjectData chair)
        {
            for (int i = 0; i < chairs.Count; i++)
            {
                if (chairs[i] == chair)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
