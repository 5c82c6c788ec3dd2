using System.Collections.Generic;
using Common;

namespace Game
{
    /// <summary>
    /// A bus stop zone's part: the year level whose students it serves, or all of them, and the
    /// riders who wait at it for the school bus. It can be used once its zone can.
    /// </summary>
    public class BusStop : ZoneComponentAdapter
    {
        private readonly List<SchoolBusRider> waitingStudents = new List<SchoolBusRider>();

        /// <summary>
        /// One-based, as in YearLevel.Level; past the last level for a stop of all levels.
        /// </summary>
        [Persist]
        public int YearLevel { get; set; }

        [Persist]
        public bool AllLevels { get; set; }

        public bool Valid => Zone != null && Zone.IsUsable;

        public int WaitingStudentsCount => waitingStudents.Count;

        /// <summary>
        /// A new stop serves the year level; one past the last serves all levels.
        /// </summary>
        public void Init(int yearLevel)
        {
            YearLevel = yearLevel;
            AllLevels = yearLevel > Game.YearLevel.ALL.Length;
        }

        public void AddWaitingStudent(SchoolBusRider rider)
        {
            if (!waitingStudents.Contains(rider))
            {
                waitingStudents.Add(rider);
            }
        }

        public void RemoveWaitingStudent(SchoolBusRider rider)
        {
            waitingStudents.Remove(rider);
        }

        public bool ContainsRider(SchoolBusRider rider)
        {
            return waitingStudents.Contains(rider);
        }

        public void ResetWaitingStudentCount()
        {
            waitingStudents.Clear();
        }

        /// <summary>
        /// The riders who wait here think again, as the bus has come.
        /// </summary>
        public void ForceReplanStudents()
        {
            foreach (SchoolBusRider rider in waitingStudents.ToArray())
            {
                rider.ForceReplan();
            }
        }

        /// <summary>
        /// The bus has gone: the riders who still wait here lose their stop and think again.
        /// </summary>
        public void ResetAndReplanStudents()
        {
            SchoolBusRider[] riders = waitingStudents.ToArray();
            waitingStudents.Clear();
            foreach (SchoolBusRider rider in riders)
            {
                rider.ClearSchoolBusZone();
                rider.ForceReplan();
            }
        }
    }
}
