using Common;

namespace Game
{
    /// <summary>
    /// Asks for the world grid that the lot's tiles lie on.
    /// </summary>
    public class GetWorldGrid : QueryRequest
    {
        public static readonly GetWorldGrid INSTANCE = new GetWorldGrid();
    }
}
