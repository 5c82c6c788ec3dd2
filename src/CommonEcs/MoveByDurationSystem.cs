/*
 * Moves transforms each presentation frame for entities that have a Transform, Move, DurationTimer
 * and Active, running after DurationTimerSystem so it reads the timers' current ratio. Move and
 * DurationTimer data are copied into temporary arrays, which the job frees on completion, and a
 * Burst job sets each transform's world position by linear interpolation.
 */
using Unity.Entities;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Burst;

namespace CommonEcs
{
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    [UpdateAfter(typeof(DurationTimerSystem))]
    public class MoveByDurationSystem : JobComponentSystem
    {
        private EntityQuery query;

        [BurstCompile]
        private struct Job : IJobParallelForTransform
        {
            [ReadOnly, DeallocateOnJobCompletion]
            public NativeArray<Move> moveArray;

            [ReadOnly, DeallocateOnJobCompletion]
            public NativeArray<DurationTimer> timers;

            public void Execute(int index, TransformAccess transform)
            {
                DurationTimer timer = timers[index];
                Move move = moveArray[index];
                // For example, from (0,0,0) to (4,0,0) with a ratio of 0.25 gives (1,0,0).
                transform.position = math.lerp(move.positionFrom, move.positionTo, timer.Ratio);
            }
        }

        protected override void OnCreate()
        {
            // Requiring Active means that removing it, as MoveByDuration does when it finishes,
            // stops this system from moving the entity.
            query = GetEntityQuery(typeof(Transform), typeof(Move), typeof(DurationTimer), typeof(Active));
        }

        protected override JobHandle OnUpdate(JobHandle inputDeps)
        {
            var query1 = query.ToComponentDataArrayAsync<Move>(Unity.Collections.Allocator.TempJob, out var job1);
            var query2 = query.ToComponentDataArrayAsync<DurationTimer>(Unity.Collections.Allocator.TempJob, out var job2);

            // The job waits on both array copies and on the earlier dependencies before it reads
            // the arrays.
            var combinedInputDeps = JobHandle.CombineDependencies(job1, job2, inputDeps);

            return new Job()
            {
                moveArray = query1,
                timers = query2
            }.Schedule(query.GetTransformAccessArray(), combinedInputDeps);
        }
    }
}
