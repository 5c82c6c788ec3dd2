using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Request to change one need (its NeedType's numeric id) by changeAmount for every student,
    /// or for the students of one year level only.
    /// </summary>
    public readonly struct AlterStudentsNeed : IComponentData
    {
        public readonly int needId;
        public readonly int changeAmount;
        public readonly int yearLevel;
        public readonly bool affectAllYearLevels;

        public AlterStudentsNeed(int needId, int changeAmount)
        {
            this.needId = needId;
            this.changeAmount = changeAmount;
            yearLevel = 0;
            affectAllYearLevels = true;
        }

        public AlterStudentsNeed(int needId, int changeAmount, int yearLevel)
        {
            this.needId = needId;
            this.changeAmount = changeAmount;
            this.yearLevel = yearLevel;
            affectAllYearLevels = false;
        }
    }
}
