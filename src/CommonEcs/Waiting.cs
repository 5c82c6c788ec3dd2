using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Marks a request whose result is being waited for; done once the result is in.
    /// </summary>
    public struct Waiting : IComponentData
    {
        public bool done;
    }
}
