// Stand-in for the engine's UnityEngine.Scripting.GarbageCollector: an incremental collection
// step is a full .NET collection here.
using System;

namespace UnityEngine.Scripting
{
    public static class GarbageCollector
    {
        /// <summary>Collects garbage; the time slice has no meaning without the engine's incremental collector.</summary>
        public static bool CollectIncremental(ulong nanoseconds = 0)
        {
            GC.Collect();
            return false;
        }
    }
}
