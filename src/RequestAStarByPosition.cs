using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Asks for a path between the tiles of the request's AStarSearchParameters
    /// (RequestAStarByPositionSystem); the requester sets done once it has read the result.
    /// </summary>
    public struct RequestAStarByPosition : IComponentData
    {
        public bool done;
    }
}
