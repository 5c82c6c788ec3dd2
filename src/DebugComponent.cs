using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Marks a debug path request, destroyed once done (DestroyDebugAStarRequestSystem).
    /// </summary>
    public struct DebugComponent : IComponentData
    {
    }
}
