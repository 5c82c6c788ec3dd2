using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Signal component: the position map of the worn ground is rebuilt from its entities.
    /// </summary>
    public struct RecreateUnpavedMap : IComponentData
    {
    }
}
