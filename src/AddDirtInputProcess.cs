/*
 * Lets the player add dirt to the floor tile under the mouse. Each frame, Process moves the tile
 * selector to the cursor, resolves the tile there, and, if a tile exists, runs the stored matcher.
 * The matcher marks the selector invalid for blocked or non-floor tiles and valid otherwise. A
 * left click on a valid tile dispatches ADD_DIRT for that tile's position, with the first optional
 * value empty and the second set to 100.
 */
namespace Game
{
    using System;
    using Common;
    using Common.Signal;
    using UnityEngine;

    internal class AddDirtInputProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;

        /// <summary>
        /// Built once in the constructor and reused by every Process call, so no new delegate is
        /// created per frame.
        /// </summary>
        private readonly Action<Tile> processMatcher;

        public AddDirtInputProcess(TileSelector tileSelector)
        {
            this.tileSelector = tileSelector;
            this.processMatcher = tile =>
            {
                if (tile.HasPhysicalBlocker)
                {
                    this.tileSelector.MarkAsInvalid();
                    return;
                }

                if (!tile.Contains("Floor"))
                {
                    this.tileSelector.MarkAsInvalid();
                    return;
                }

                this.tileSelector.MarkAsValid();

                // GetMouseButtonDown is true only on the frame the button goes down, so holding
                // the button adds dirt once.
                if (Input.GetMouseButtonDown(0))
                {
                    GameSignals.ADD_DIRT.Dispatch(new AddDirtParameters(tile.Position, Maybe<int>.Nothing, new Maybe<int>(100), false));
                }
            };
        }

        public override void Start()
        {
            base.Start();

            // Entering this mode dispatches CLOSE_HIRE_TEACHER_PANEL after the base start logic.
            GameSignals.CLOSE_HIRE_TEACHER_PANEL.Dispatch();
        }

        public override void Process()
        {
            this.tileSelector.MoveToMousePosition();

            var positionOption = TileUtils.ResolveTileAsOption(this.tileSelector.CurrentPosition);
            positionOption.Match(this.processMatcher);
        }

        /// <summary>
        /// Hides the selector; Resume shows it again.
        /// </summary>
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
