/*
 * Each frame schedules a job that runs a newly created managed task object. The task reaches the
 * job as a GCHandle because job structs cannot hold managed references. LateUpdate completes and
 * frees only jobs that have already finished, so unfinished jobs stay in the lists across frames.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace Game
{
    internal class SampleHeavyTask : Task
    {
        private Unity.Mathematics.Random random;
        public SampleHeavyTask()
        {
            // Fixed seed, so every task draws the same sequence of values.
            random = new Unity.Mathematics.Random(1234);
        }

        public void Execute()
        {
            float sumOfSqrtRoot = 0;
            // Draws 100000 floats in [1, 100) and sums their square roots as CPU work for the job.
            for (int i = 0; i < 100000; i++)
            {
                float rand = random.NextFloat(1, 100);
                sumOfSqrtRoot += Unity.Mathematics.math.sqrt(rand);
            }
        }
    }

    public class ManagedCodeInJob : MonoBehaviour
    {
        private readonly List<GCHandle> gcHandles = new List<GCHandle>(8);
        private readonly List<JobHandle> jobHandles = new List<JobHandle>(8);

        private void Update()
        {
            ScheduleTask();
        }

        struct Job : IJob
        {
            public GCHandle handle;

            public void Execute()
            {
                Task task = (Task) handle.Target;
                task.Execute();
            }
        }

        private void ScheduleTask()
        {
            SampleHeavyTask task = new SampleHeavyTask();
            GCHandle handle = GCHandle.Alloc(task);
            gcHandles.Add(handle);
            
            Job job = new Job()
            {
                handle = handle
            };
            
            jobHandles.Add(job.Schedule());
        }

        private void LateUpdate()
        {
            // Walks backwards so the two parallel lists stay aligned while entries are removed.
            for (int i = jobHandles.Count - 1; i >= 0; i--)
            {
                if (jobHandles[i].IsCompleted)
                {
                    jobHandles[i].Complete();
                    jobHandles.RemoveAt(i);
                    gcHandles[i].Free();
                    gcHandles.RemoveAt(i);
                }
            }
        }
    }
}
