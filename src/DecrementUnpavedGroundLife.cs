using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Signal component, sent each new day: every patch of worn ground loses a day of life.
    /// </summary>
    public struct DecrementUnpavedGroundLife : IComponentData
    {
    }
}
