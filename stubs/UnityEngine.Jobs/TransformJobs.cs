// Stand-in for the Unity engine's transform jobs (UnityEngine.Jobs): a job over an array of
// Transforms runs at once on the calling thread, in index order.
using Unity.Jobs;

namespace UnityEngine.Jobs
{
    /// <summary>Transforms that a job writes to.</summary>
    public struct TransformAccessArray
    {
        internal readonly Transform[] transforms;

        internal TransformAccessArray(Transform[] transforms)
        {
            this.transforms = transforms;
        }
    }

    /// <summary>One Transform as a job sees it.</summary>
    public struct TransformAccess
    {
        private readonly Transform transform;

        internal TransformAccess(Transform transform)
        {
            this.transform = transform;
        }

        /// <summary>The world position.</summary>
        public Vector3 position
        {
            set => transform.position = value;
        }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static class IJobParallelForTransformExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            dependsOn.Complete();
            for (int i = 0; i < transforms.transforms.Length; i++)
            {
                jobData.Execute(i, new TransformAccess(transforms.transforms[i]));
            }
            JobCompletion<T>.Deallocate(jobData);
            return default;
        }
    }
}
