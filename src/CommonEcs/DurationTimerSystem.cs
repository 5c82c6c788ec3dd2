using Unity.Entities;
using UnityEngine;

namespace CommonEcs
{
    /// <summary>
    /// Adds each frame's time to every entity's DurationTimer, in the presentation group; the
    /// systems placed after it there read this frame's ratio.
    /// </summary>
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    public class DurationTimerSystem : ComponentSystem
    {
        private EntityQuery query;
        private EntityQueryBuilder.F_D<DurationTimer> pollAction;

        protected override void OnCreate()
        {
            query = GetEntityQuery(ComponentType.ReadWrite<DurationTimer>());
        }

        protected override void OnUpdate()
        {
            pollAction ??= (ref DurationTimer timer) => timer.polledTime += Time.deltaTime;
            Entities.With(query).ForEach(pollAction);
        }
    }
}
