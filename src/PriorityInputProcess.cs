/*
 * Lets the user drag out a tile rectangle with a priority selector that follows the mouse, and
 * passes the rectangle's corners to the supplied callback when the drag ends. Start shows the
 * selector for the given actor and places it at the cursor. Each Process call moves it to the
 * cursor, begins a selection filtered by the condition on a press, updates it while dragging, and
 * on left release hands Min and Max to the callback before ending the selection. Process, Resume
 * and SuspendIfOverUi all read the shared dragging flag.
 */
using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
    internal class PriorityInputProcess : InputProcessAdapter
    {
        readonly PriorityTileSelector prioritySelector;

        readonly Camera referenceCamera;

        readonly System.Func<Tile, bool> condition;

        readonly System.Action<IntVector2, IntVector2> dragFinishedAction;
        readonly int actor;

        TileGrid grid;

        bool dragging;

        public PriorityInputProcess(Camera newReferenceCamera, PriorityTileSelector prioritySelector
            , System.Action<IntVector2, IntVector2> dragFinishedAction, System.Func<Tile, bool> newCondition, int newActor)
        {
            referenceCamera = newReferenceCamera;
            this.prioritySelector = prioritySelector;
            this.dragFinishedAction = dragFinishedAction;
            condition = newCondition;
            actor = newActor;
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Assertion.AssertNotNull(grid);
            prioritySelector.Show(actor);
            prioritySelector.MoveToMousePosition(ResolvePosition());
        }

        public override bool SuspendIfOverUi
        {
            // Returns true only while no drag is active, so a drag in progress reports that it
            // should not be suspended.
            get { return !dragging; }
        }

        private Vector3 ResolvePosition()
        {
            // Maps the screen cursor through the reference camera and sets z to 0, so the selector
            // sits on the z = 0 plane.
            Vector3 mousePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0f;
            return mousePosition;
        }

        public override void Process()
        {
            prioritySelector.MoveToMousePosition(ResolvePosition());
            // A right press drops the drag flag without calling EndSelection or the callback, so
            // no rectangle is reported.
            if (Input.GetMouseButtonDown(PointerInfo.RIGHT_BUTTON))
            {
                dragging = false;
                return;
            }

            if (dragging)
            {
                prioritySelector.UpdateSelection();

                if (Input.GetMouseButtonUp(PointerInfo.LEFT_BUTTON))
                {
                    // Min and Max are read before EndSelection is called.
                    dragFinishedAction(prioritySelector.Min, prioritySelector.Max);
                    prioritySelector.EndSelection();
                    dragging = false;
                    return;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                dragging = true;
                prioritySelector.Begin(condition);
            }
        }

        public override void Cancel()
        {
            prioritySelector.DoClearSelectors();
        }

        public override void Pause()
        {
            prioritySelector.Hide();
        }

        public override void Resume()
        {
            // During a drag the selector is not shown again.
            if (!dragging)
            {
                prioritySelector.Show(actor);
            }
        }
    }
}
