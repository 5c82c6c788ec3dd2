// Stand-in for the Unity Jobs package: a scheduled job runs at once on the calling thread, in index order.
using System;
using System.Linq;
using System.Reflection;
using Unity.Collections;

namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    /// <summary>Jobs have run by the time they are scheduled, so every handle is complete.</summary>
    public struct JobHandle
    {
        public bool IsCompleted => true;

        public void Complete()
        {
        }

        /// <summary>
        /// Ignores its handles; Unity returns one that waits on all three.
        /// </summary>
        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1, JobHandle job2)
        {
            return default;
        }
    }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            dependsOn.Complete();
            jobData.Execute();
            JobCompletion<T>.Deallocate(jobData);
            return default;
        }
    }

    public static class IJobParallelForExtensions
    {
        /// <summary>
        /// Runs each index in turn on the calling thread, ignoring innerloopBatchCount; Unity
        /// queues batches for worker threads.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            dependsOn.Complete();
            for (int i = 0; i < arrayLength; i++)
            {
                jobData.Execute(i);
            }
            JobCompletion<T>.Deallocate(jobData);
            return default;
        }
    }

    internal static class JobCompletion<T> where T : struct
    {
        private static readonly FieldInfo[] deallocatedFields = typeof(T)
            .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(field => field.IsDefined(typeof(DeallocateOnJobCompletionAttribute), false))
            .ToArray();

        /// <summary>Disposes the job's [DeallocateOnJobCompletion] containers.</summary>
        public static void Deallocate(T jobData)
        {
            foreach (FieldInfo field in deallocatedFields)
            {
                ((IDisposable)field.GetValue(jobData)).Dispose();
            }
        }
    }
}
