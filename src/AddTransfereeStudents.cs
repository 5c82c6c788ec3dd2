using Common.Math;

namespace Game
{
    /// <summary>
    /// Students to add to a year level, optionally as delinquents of a type and at a position.
    /// </summary>
    public readonly struct AddTransfereeStudents
    {
        public readonly int yearLevel;
        public readonly int studentCount;
        public readonly bool isDelinquent;
        public readonly int delinquencyType;
        public readonly bool useSpawnPosition;
        public readonly IntVector2 spawnPosition;

        public AddTransfereeStudents(int yearLevel, int studentCount, bool isDelinquent = false, int delinquencyType = 0, bool useSpawnPosition = false, IntVector2 spawnPosition = default)
        {
            this.yearLevel = yearLevel;
            this.studentCount = studentCount;
            this.isDelinquent = isDelinquent;
            this.delinquencyType = delinquencyType;
            this.useSpawnPosition = useSpawnPosition;
            this.spawnPosition = spawnPosition;
        }
    }
}
