using Common.Signal;
using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// Answers RESOLVE_PATH at once: fills its Path with the shortest way from its Start tile to
    /// its Destination tile, stepping as its Reachability allows.
    /// </summary>
    public class TilePathResolver : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.RESOLVE_PATH, ResolvePath);
        }

        private static void ResolvePath(ISignalParameters parameters)
        {
            TileUtils.ResolvePath(
                (AStarPath<Tile>)parameters.GetParameter("Path"),
                (Tile)parameters.GetParameter("Start"),
                (Tile)parameters.GetParameter("Destination"),
                (Reachability<Tile>)parameters.GetParameter("Reachability"));
        }
    }
}
