/*
 * Hiring is allowed only while at least one principal exists. With a count of zero or less, the
 * tile selector follows the mouse and is marked invalid, and the base processing is skipped for
 * that frame.
 */
using UnityEngine;

namespace Game
{
    internal class HireVicePrincipalInputProcess : SignalDispatcherInputProcess
    {
        public HireVicePrincipalInputProcess(TileSelector tileSelector, Common.Signal.Signal signalToDispatch, PointerInfoDisplay pointerInfo, int price) : 
            base(tileSelector, signalToDispatch, pointerInfo, price)
        {
        }

        public override void Process()
        {
            // The count is queried every frame, so hiring unlocks as soon as a principal appears.
            int count = GameQueries.GET_PRINCIPAL_COUNT.Execute();

            if (count <= 0)
            {
                TileSelector.MoveToMousePosition();
                TileSelector.MarkAsInvalid();
                return;
            }

            base.Process();
        }
    }
}
