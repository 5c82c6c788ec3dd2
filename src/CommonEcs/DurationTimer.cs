using Unity.Entities;
using UnityEngine;

namespace CommonEcs
{
    /// <summary>
    /// A timer on an entity: the time polled so far out of a duration. DurationTimerSystem polls
    /// it.
    /// </summary>
    public struct DurationTimer : IComponentData
    {
        public float durationTime;
        public float polledTime;

        /// <summary>Polled time over the duration, from 0 to 1; a zero duration counts as done.</summary>
        public float Ratio => durationTime > 0 ? Mathf.Clamp01(polledTime / durationTime) : 1f;
    }

    /// <summary>
    /// A tag for the entities whose motion is under way (see MoveByDurationSystem).
    /// </summary>
    public struct Active : IComponentData
    {
    }
}
