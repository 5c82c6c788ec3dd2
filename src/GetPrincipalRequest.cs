using Common;

namespace Game
{
    /// <summary>
    /// Asks for the hired principal; the answer is null while there is none.
    /// </summary>
    public class GetPrincipalRequest : QueryRequest
    {
        public static readonly GetPrincipalRequest INSTANCE = new GetPrincipalRequest();
    }
}
