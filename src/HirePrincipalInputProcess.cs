/*
 * Hiring is allowed only while there is no principal. If the principal count is above zero, the
 * tile selector follows the mouse and is marked invalid, and the base processing is skipped for
 * that frame.
 */
using UnityEngine;

namespace Game
{
    internal class HirePrincipalInputProcess : SignalDispatcherInputProcess
    {
        public HirePrincipalInputProcess(TileSelector tileSelector, Common.Signal.Signal signalToDispatch, PointerInfoDisplay pointerInfo, int price) :
            base(tileSelector, signalToDispatch, pointerInfo, price)
        {
        }

        public override void Process()
        {
            // The count is queried every frame, so the state updates as soon as a principal is
            // hired or leaves.
            int count = GameQueries.GET_PRINCIPAL_COUNT.Execute();

            if (count > 0)
            {
                TileSelector.MoveToMousePosition();
                TileSelector.MarkAsInvalid();
                return;
            }

            base.Process();
        }
    }
}
