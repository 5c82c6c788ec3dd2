using System.Runtime.InteropServices;
using Unity.Jobs;

namespace Common
{
    /// <summary>
    /// A job that runs a managed command, which it carries as a GCHandle since a job may hold only
    /// unmanaged data. Free the handle once the job has completed.
    /// </summary>
    public struct ManagedJob : IJob
    {
        public GCHandle gcHandle;

        public void Execute()
        {
            ((Command)gcHandle.Target).Execute();
        }

        public void Free()
        {
            gcHandle.Free();
        }
    }
}
