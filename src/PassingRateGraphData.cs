/*
 * Immutable yearly record of student, passed, failed and dropout counts for the passing-rate
 * graph, exposed through read-only properties.
 */
using System;

namespace Game
{
    [Serializable]
    public readonly struct PassingRateGraphData : IGraphData
    {
        private readonly int year;
        private readonly int studentCount;
        private readonly int passedCount;
        private readonly int failedCount;
        private readonly int dropoutCount;

        /// <summary>
        /// The constructor takes dropoutCount before failedCount, which differs from the field
        /// order, so callers must pass arguments in this order.
        /// </summary>
        public PassingRateGraphData(int year, int studentCount, int passedCount, int dropoutCount, int failedCount)
        {
            this.year = year;
            this.studentCount = studentCount;
            this.passedCount = passedCount;
            this.dropoutCount = dropoutCount;
            this.failedCount = failedCount;
        }

        public int StudentCount => studentCount;

        public int PassedCount => passedCount;

        public int DropoutCount => dropoutCount;

        public int FailedCount => failedCount;
        
        public int Year => year;
    }
}
