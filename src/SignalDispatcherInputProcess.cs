/*
 * Follows the cursor with a tile selector, and on a click over a free tile dispatches the
 * configured signal with that tile as its parameter, if current funds cover the price. Tiles
 * holding Structures or Objects items are marked invalid and ignore clicks. The pointer info shows
 * the cost only when the price is positive, which Start and Resume both check.
 */
using Common;
using UnityEngine;

namespace Game
{
    internal class SignalDispatcherInputProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly global::Common.Signal.Signal signalToDispatch;
        private readonly PointerInfoDisplay pointerInfo;
        private int price;

        public SignalDispatcherInputProcess(TileSelector tileSelector, global::Common.Signal.Signal signalToDispatch, PointerInfoDisplay pointerInfo, int price)
        {
            this.tileSelector = tileSelector;
            this.signalToDispatch = signalToDispatch;
            this.pointerInfo = pointerInfo;
            this.price = price;
        }

        public override void Start()
        {
            base.Start();
            // A price of zero or less hides the pointer info entirely instead of showing a cost of
            // zero.
            if (price <= 0)
            {
                pointerInfo.Hide();
                return;
            }

            pointerInfo.HideDimension();
            pointerInfo.SetCost(price);
            pointerInfo.Show();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = TileUtils.ResolveTile(tileSelector.CurrentPosition);
            // Off the grid, the selector keeps whatever valid or invalid mark it had last.
            if (tile == null)
            {
                return;
            }
            
            if (tile.Contains("Structures") || tile.Contains("Objects"))
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();
            if (Input.GetMouseButtonDown(0))
            {
                // The funds check only compares and does not spend; for example, funds of 40
                // against a price of 50 show the message and skip the dispatch.
                if (GameQueries.GET_FUNDS.Execute() < price)
                {
                    GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(LocalizationCenter.GetTranslation("NotEnoughFunds"), false));
                    return;
                }
                // The signal object is reused, so old parameters are cleared before the tile is
                // added.
                signalToDispatch.ClearParameters();
                signalToDispatch.AddParameter(ParameterId.TILE, tile);
                signalToDispatch.Dispatch();
            }
        }

        public override void Pause()
        {
            tileSelector.Hide();
            pointerInfo.Hide();
        }

        public override void Resume()
        {
            tileSelector.Show();
            if (price > 0)
            {
                pointerInfo.Show();
            }
        }

        public int Price
        {
            get { return price; }
            set { price = value; }
        }

        protected TileSelector TileSelector
        {
            get { return tileSelector; }
        }
    }
}
