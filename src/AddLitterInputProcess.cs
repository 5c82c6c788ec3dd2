/*
 * Lets the player drop litter on the tile under the mouse, using the same per-frame flow as the
 * dirt tool: move the selector, resolve the tile, validate it with the stored matcher, and act on
 * a left click. A tile is valid only when it has no physical blocker and passes
 * Litter.CanBeLittered. A click either spawns a new Litter object or increments the one already on
 * the tile. It then dispatches ADD_DIRT carrying that litter's current level as the first optional
 * value.
 */
namespace Game
{
    using System;
    using Common;
    using Common.Signal;
    using UnityEngine;

    internal class AddLitterInputProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;

        private readonly Action<Tile> processMatcher;

        public AddLitterInputProcess(TileSelector tileSelector)
        {
            this.tileSelector = tileSelector;
            this.processMatcher = tile =>
            {
                if (tile.HasPhysicalBlocker)
                {
                    this.tileSelector.MarkAsInvalid();
                    return;
                }

                if (!Litter.CanBeLittered(tile))
                {
                    this.tileSelector.MarkAsInvalid();
                    return;
                }

                this.tileSelector.MarkAsValid();

                if (Input.GetMouseButtonDown(0))
                {
                    this.AddLitter(tile);
                }
            };
        }

        /// <summary>
        /// Checks the tile's "Items" layer. If it is empty, a Litter is created through ADD_OBJECT
        /// and its component is read back. If it already holds a Litter, that Litter is
        /// incremented. Any other item leaves litter null, so nothing is added and no dirt signal
        /// goes out.
        /// </summary>
        private void AddLitter(Tile tile)
        {
            var tileItem = tile.GetItem("Items");

            Litter litter = null;

            if (tileItem == null)
            {
                var signal = GameSignals.ADD_OBJECT;
                // ADD_OBJECT is a shared signal, so parameters left over from earlier dispatches
                // are cleared before new ones are added.
                signal.ClearParameters();

                var data = TileUtils.ResolveStaticData("Litter");
                signal.AddParameter("TileItemStaticData", data);
                signal.AddParameter("MinTilePosition", tile.Position);
                signal.AddParameter("Orientation", ObjectOrientation.DOWN);
                signal.Dispatch();

                // The new object is fetched from the tile right after Dispatch, which expects
                // ADD_OBJECT to have placed it on the "Items" layer by then.
                litter = tile.GetItem("Items").ObjectData.GetComponent<Litter>();
            }
            else if (tileItem.Data.Id.EqualsFast("Litter"))
            {
                litter = tileItem.ObjectData.GetComponent<Litter>();
                // Increment changes the level that is read just below, so the dirt signal carries
                // the raised level.
                litter.Increment();
            }

            if (litter != null)
            {
                var data = new AddDirtParameters(tile.Position, new Maybe<int>(litter.Level), Maybe<int>.Nothing, false);
                GameSignals.ADD_DIRT.Dispatch(data);
            }
        }

        public override void Start()
        {
            base.Start();

            GameSignals.CLOSE_HIRE_TEACHER_PANEL.Dispatch();
        }

        public override void Process()
        {
            this.tileSelector.MoveToMousePosition();

            var positionOption = TileUtils.ResolveTileAsOption(this.tileSelector.CurrentPosition);
            positionOption.Match(this.processMatcher);
        }

        public override void Pause()
        {
            this.tileSelector.Hide();
        }

        public override void Resume()
        {
            this.tileSelector.Show();
        }
    }
}
