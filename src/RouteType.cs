using Common.Signal;

namespace Game
{
    /// <summary>
    /// Whose patrol routes these are (janitors, monitors or workers), with the signal that tells
    /// the route tools' panel that a route of the type has been closed.
    /// </summary>
    public class RouteType
    {
        public static readonly RouteType JANITOR = new RouteType(GameSignals.JANITOR_ROUTE_CLOSED);
        public static readonly RouteType MONITOR = new RouteType(GameSignals.MONITOR_ROUTE_CLOSED);
        public static readonly RouteType WORKER = new RouteType(GameSignals.WORKER_ROUTE_CLOSED);

        private RouteType(Signal onCloseRouteSignal)
        {
            OnCloseRouteSignal = onCloseRouteSignal;
        }

        public Signal OnCloseRouteSignal { get; }
    }
}
