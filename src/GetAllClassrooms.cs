using Common;

namespace Game
{
    /// <summary>
    /// Asks for every classroom of the school.
    /// </summary>
    public class GetAllClassrooms : QueryRequest
    {
        public static readonly GetAllClassrooms INSTANCE = new GetAllClassrooms();
    }
}
