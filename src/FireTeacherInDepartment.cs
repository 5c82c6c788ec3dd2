/*
 * Pairs a number with a department name in a readonly struct whose constructor sets both fields
 * once.
 */
namespace Game
{
    public readonly struct FireTeacherInDepartment
    {
        public readonly int number;
        public readonly string department;

        public FireTeacherInDepartment(int number, string department)
        {
            this.number = number;
            this.department = department;
        }
    }
}
