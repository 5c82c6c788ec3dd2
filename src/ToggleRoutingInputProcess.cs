/*
 * After the base toggle has dispatched its on signal, asks for routes of the given type to be
 * shown and dispatches DISABLE_CLOSE_ROUTE.
 */
namespace Game
{
    internal class ToggleRoutingInputProcess : ToggleSignalInputProcess
    {
        private readonly RouteType routeType;

        public ToggleRoutingInputProcess(global::Common.Signal.Signal onSignal, global::Common.Signal.Signal offSignal, RouteType routeType) : base(onSignal, offSignal)
        {
            this.routeType = routeType;
        }

        public override void Start()
        {
            base.Start();
            global::Common.Signal.Signal signal = GameSignals.SHOW_ROUTES;
            // SHOW_ROUTES is a shared signal object, so its old parameters are cleared first.
            signal.ClearParameters();
            signal.AddParameter(ParameterId.ROUTE_TYPE, routeType);
            signal.Dispatch();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();
        }
    }
}
