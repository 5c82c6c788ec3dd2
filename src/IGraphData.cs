/*
 * Interface for data that exposes a year through a read-only Year property.
 */
namespace Game
{
    public interface IGraphData
    {
        int Year { get; }
    }
}
