using Unity.Collections;

namespace CommonEcs
{
    public static class NativeArrayUtils
    {
        /// <summary>Copies every element of the source into the start of the destination in one block.</summary>
        public static void CopyToFast<T>(this NativeArray<T> source, T[] destination) where T : struct
        {
            NativeArray<T>.Copy(source, destination, source.Length);
        }
    }
}
