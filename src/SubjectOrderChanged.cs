/*
 * Read-only value carrying a schedule cell display together with an index and a year level, all
 * set by its constructor.
 */
namespace Game
{
    public struct SubjectOrderChanged
    {
        public readonly int index;
        public readonly int yearLevel;
        public readonly ScheduleCellDisplay cellDisplay;

        public SubjectOrderChanged(int index, int yearLevel, ScheduleCellDisplay cellDisplay)
        {
            this.index = index;
            this.yearLevel = yearLevel;
            this.cellDisplay = cellDisplay;
        }
    }
}
