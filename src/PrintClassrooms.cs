/*
 * Carries the year level whose classrooms are to be printed.
 */
namespace Game
{
    public readonly struct PrintClassrooms
    {
        public readonly int yearLevel;

        public PrintClassrooms(int yearLevel)
        {
            this.yearLevel = yearLevel;
        }
    }
}
