// Stand-in for Unity's profiling namespace. TeachingTraitSystem names it and uses nothing from it;
// the namespace holds one type so that it exists.
namespace Unity.Profiling
{
    internal static class ProfilingNamespace
    {
    }
}
