/*
 * Places a single object of the current TileItemId on the clicked tile and charges for it. Start
 * resolves the static data once. Process then moves the selector and marks it invalid where the
 * tile already holds an item on the object's own layer, or on Structures or Objects. On a click it
 * dispatches ADD_OBJECT facing down. USE_FUNDS follows only when the modified price is positive.
 */
using Common;
using UnityEngine;
using UnityEngine.Assertions.Must;

namespace Game
{
    internal class SingleInputProcess : InputProcessAdapter
    {
        private TileSelector tileSelector;
        private TileItemStaticData tileStaticData;

        public SingleInputProcess(TileSelector tileSelector)
        {
            this.tileSelector = tileSelector;
        }

        public override void Start()
        {
            // Process relies on this data, so Start must run first.
            tileStaticData = TileUtils.ResolveStaticData(TileItemId);
            tileSelector.MoveToMousePosition();
            tileSelector.Show();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = TileUtils.ResolveTile(tileSelector.CurrentPosition);
            if (tile == null)
            {
                return;
            }
            
            // Occupancy of any one of the three layers blocks placement.
            if (tile.Contains(tileStaticData.TileLayer) || tile.Contains("Structures") || tile.Contains("Objects"))
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();
            if (Input.GetMouseButtonDown(0))
            {
                global::Common.Signal.Signal signal = GameSignals.ADD_OBJECT;
                signal.ClearParameters();
                signal.AddParameter(ParameterId.TILE_ITEM_STATIC_DATA, tileStaticData);
                signal.AddParameter(ParameterId.MIN_TILE_POSITION, tileSelector.CurrentPosition);
                signal.AddParameter(ParameterId.ORIENTATION, ObjectOrientation.DOWN);
                signal.Dispatch();
                // The modified price is read after the object signal is sent; a price of 0 or less
                // charges nothing.
                int price = tileStaticData.GetModifiedPrice();
                if (price > 0)
                {
                    GameSignals.USE_FUNDS.Dispatch(new FundParameters(price, tileStaticData.Id));
                }
            }
        }

        public override void Pause()
        {
            tileSelector.Hide();
        }

        public override void Resume()
        {
            tileSelector.Show();
        }
    }
}
