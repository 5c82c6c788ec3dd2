using Common.Math;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The tiles whose priority of one actor is taken away: from the start to the end position
    /// (both included), or the start alone when the end is zero.
    /// </summary>
    public readonly struct PriorityTaskPosition
    {
        public PriorityTaskPosition(IntVector2 startPosition, IntVector2 endPosition, int actorId)
        {
            StartPosition = new Vector2Int(startPosition.x, startPosition.y);
            EndPosition = new Vector2Int(endPosition.x, endPosition.y);
            ActorId = actorId;
        }

        public PriorityTaskPosition(IntVector2 position, int actorId)
        {
            StartPosition = new Vector2Int(position.x, position.y);
            EndPosition = Vector2Int.zero;
            ActorId = actorId;
        }

        public Vector2Int StartPosition { get; }

        public Vector2Int EndPosition { get; }

        public int ActorId { get; }
    }
}
