/*
 * Immutable yearly headcount of students, teachers and staff, keyed by Year for the population
 * graph.
 */
namespace Game
{
    public readonly struct PopulationGraphData : IGraphData
    {
        public readonly int year;
        public readonly int studentCount;
        public readonly int teacherCount;
        public readonly int staffCount;

        public PopulationGraphData(int year, int studentCount, int teacherCount, int staffCount)
        {
            this.year = year;
            this.studentCount = studentCount;
            this.teacherCount = teacherCount;
            this.staffCount = staffCount;
        }
        
        public int Year => year;
    }
}
