using Common;

namespace Game
{
    /// <summary>
    /// Asks for the zones' owner.
    /// </summary>
    public class GetZoneManager : QueryRequest
    {
    }
}
