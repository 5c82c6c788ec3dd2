using Common;

namespace Game
{
    /// <summary>
    /// Asks for a random student who is in school and has not left; null when there is none.
    /// </summary>
    public class GetRandomAvailableStudent : QueryRequest
    {
        public static readonly GetRandomAvailableStudent INSTANCE = new GetRandomAvailableStudent();
    }
}
