using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// The result of a path search request; its positions are in the request's Int2BufferElement
    /// buffer.
    /// </summary>
    public struct AStarPath : IComponentData
    {
        public bool reachable;
    }
}
