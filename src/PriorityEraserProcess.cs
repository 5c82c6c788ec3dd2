/*
 * Erases one actor's priority markers over a dragged rectangle. The priority selector follows the
 * world point under the mouse. A left press begins a selection filtered by Condition, which keeps
 * tiles holding a priority. A left release removes the marker and dispatches REMOVE_PRIORITY_TASK
 * for each tile in the inclusive bounds, then ends the selection. A right press clears the
 * dragging flag and ends that frame early.
 */
using Common.Math;


using UnityEngine;

using Input = UnityEngine.Input;

namespace Game
{
    internal class PriorityEraserProcess : InputProcessAdapter
    {
        private readonly PriorityTileSelector prioritySelector;
        private readonly Camera referenceCamera;
        private readonly int actor;
        private TileGrid grid;
        private bool dragging;
        /// <summary>
        /// One instance is changed in place for each tile's dispatch.
        /// </summary>
        private readonly IntVector2 positionToErase = new IntVector2();

        public PriorityEraserProcess(Camera newReferenceCamera, PriorityTileSelector newPriorityTileSelector, int newActor)
        {
            prioritySelector = newPriorityTileSelector;
            referenceCamera = newReferenceCamera;
            actor = newActor;
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Common.Assertion.AssertNotNull(grid);

            prioritySelector.Show(actor);
            prioritySelector.MoveToMousePosition(ResolvePosition());
        }

        public override bool SuspendIfOverUi
        {
            get { return !dragging; }
        }

        private Vector3 ResolvePosition()
        {
            Vector3 tilePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            tilePosition.z = 0;
            return tilePosition;
        }

        public override void Process()
        {
            prioritySelector.MoveToMousePosition(ResolvePosition());

            // A right press only clears the flag and returns, so no erase happens in that frame.
            // EndSelection is not called on this path.
            if (Input.GetMouseButtonDown(1))
            {
                dragging = false;
                return;
            }

            if (dragging)
            {
                prioritySelector.UpdateSelection();
                if (Input.GetMouseButtonUp(0))
                {
                    // End selection by releasing left click.

                    for (int x = prioritySelector.Min.x; x <= prioritySelector.Max.x; ++x)
                    {
                        for (int y = prioritySelector.Min.y; y <= prioritySelector.Max.y; ++y)
                        {
                            prioritySelector.RemoveMarkerAtTile(x, y, actor);

                            positionToErase.Set(x, y);

                            GameSignals.REMOVE_PRIORITY_TASK.Dispatch(new PriorityTaskPosition(positionToErase, actor));
                        }
                    }

                    prioritySelector.EndSelection();
                    dragging = false;
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Begin selection by clicking with the left mouse button.
                    dragging = true;
                    // The method group is passed as the selection filter.
                    prioritySelector.Begin(Condition);
                }
            }
        }

        public bool Condition(Tile tile)
        {
            // Used by the selector to decide which tiles take part in the selection.
            return prioritySelector.ContainsPriority(tile);
        }

        public override void Cancel()
        {
            // Clears the selector state. The dragging flag is left as it is.
            prioritySelector.DoClearSelectors();
        }

        public override void Pause()
        {
            prioritySelector.Hide();
        }

        public override void Resume()
        {
            // While a drag is open, the selector is not shown again, matching the other processes'
            // Resume.
            if (!dragging)
            {
                prioritySelector.Show(actor);
            }
        }
    }
}
