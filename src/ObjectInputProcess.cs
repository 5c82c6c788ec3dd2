/*
 * Places a multi-tile object. The selector follows the world point under the mouse. The
 * RotateObject button rotates it if the pointer moved at most 6 pixels between press and release.
 * A left press where the selector is valid starts a multi-placement drag. A left release creates
 * the task objects. A right press abandons the drag. Start caches the grid and Rewired player 0 on
 * first use and reinitialises the selector only when the item changes. The pointer info shows the
 * item's modified price when it is positive.
 */
using Common;
using UnityEngine;

using Input = UnityEngine.Input;

using Rewired;

namespace Game
{
    /// <summary>
    /// Input process for creating Unity game objects representing tile item tasks.
    /// </summary>
    internal class ObjectInputProcess : InputProcessAdapter
    {
        private readonly Camera referenceCamera;
        private readonly ObjectTilesSelector selector;
        protected ObjectTilesSelector Selector { get { return selector; } }
        private readonly PointerInfoDisplay pointerInfo;
        private readonly MultipleObjectTilesSelector multipleSelector;
        private TileGrid grid;
        private TileItemStaticData taskStaticData;
        private readonly bool useFunds;

        private Player player;

        private const string ROTATE_OBJECT_KEY = "RotateObject";
        private Vector3 middleMouseDownPosition;
        /// <summary>
        /// Example: pressed at (100,100) and released at (104,97) gives a delta of 4,3, so it
        /// rotates. Released at (110,100) gives 10 pixels, so there is no rotation.
        /// </summary>
        private const int MAX_ROTATE_PIXELS = 6;

        private bool dragging;

        public ObjectInputProcess(Camera referenceCamera, ObjectTilesSelector selector, PointerInfoDisplay pointerInfo, MultipleObjectTilesSelector multipleSelector)
        {
            this.referenceCamera = referenceCamera;
            this.selector = selector;
            this.pointerInfo = pointerInfo;
            this.multipleSelector = multipleSelector;
        }

        public override bool SuspendIfOverUi
        {
            get { return !dragging; }
        }

        public override void Start()
        {
            if(grid == null)
            {
                grid = TileUtils.Grid;
            }

            if(player == null)
            {
                player = ReInput.players.GetPlayer(0);
            }

            TileItemStaticData newTaskStaticData = TileUtils.ResolveStaticData(TileItemId);
            // Init runs only for a new item id, so restarting with the same item skips selector
            // initialisation.
            if(taskStaticData == null || !newTaskStaticData.Id.EqualsFast(taskStaticData.Id))
            {
                taskStaticData = newTaskStaticData;
                selector.Init(taskStaticData);
            }

            selector.Move(ResolvePosition());
            selector.Show();

            UpdatePointerInfo();
        }

        private void UpdatePointerInfo()
        {
            pointerInfo.HideDimension();
            int price = TileItemStaticDataExtensions.GetModifiedPrice(taskStaticData);
            if (price > 0)
            {
                pointerInfo.SetCost(price);
                pointerInfo.Show();
            }
            else
            {
                pointerInfo.Hide();
            }
        }

        private Vector3 ResolvePosition()
        {
            Vector3 tilePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            // z is zeroed so the result stays on the tile plane, whatever depth the camera
            // conversion gives.
            tilePosition.z = 0;
            return tilePosition;
        }

        public override void Process()
        {
            Vector3 tilePosition = ResolvePosition();
            selector.Move(tilePosition);
            if (dragging)
            {
                multipleSelector.Process(tilePosition);
                // A right press is checked first. It ends the drag without calling
                // CreateTaskObjects.
                if (Input.GetMouseButtonDown(1))
                {
                    // Cancel selection by right clicking
                    EndDrag();
                    selector.Show();
                    UpdatePointerInfo();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // End selection by releasing left click.
                    multipleSelector.CreateTaskObjects();
                    EndDrag();
                    selector.Show();
                    UpdatePointerInfo();
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0) && selector.IsValid)
                {
                    // Begin selection by clicking with the left mouse button.
                    dragging = true;
                    selector.Hide();
                    // The drag starts from the current orientation and cursor position. The single
                    // selector is hidden until the drag ends.
                    multipleSelector.Begin(taskStaticData, selector.Orientation, tilePosition);
                }
                else
                {
                    // Rotation is read only when no drag is active and no left press happened this
                    // frame.
                    if (player.GetButtonDown(ROTATE_OBJECT_KEY))
                    {
                        middleMouseDownPosition = Input.mousePosition;
                    }

                    if (player.GetButtonUp(ROTATE_OBJECT_KEY))
                    {
                        Vector3 delta = Input.mousePosition - middleMouseDownPosition;

                        if (Mathf.Abs(delta.x) <= MAX_ROTATE_PIXELS && Mathf.Abs(delta.y) <= MAX_ROTATE_PIXELS)
                        {
                            selector.Rotate();
                        }
                    }
                }
            }
        }

        private void EndDrag()
        {
            multipleSelector.End();
            dragging = false;
        }

        public override void Pause()
        {
            // While dragging, the selector stays hidden and pointer info is left as it is.
            if (!dragging)
            {
                selector.Hide();
                pointerInfo.Hide();
            }
        }

        public override void Resume()
        {
            // If the left button was released while paused, the drag ends without placing
            // anything, because the release was never seen by Process.
            if (dragging && !Input.GetMouseButton(0))
            {
                EndDrag();
            }

            if (!dragging)
            {
                selector.Move(ResolvePosition());
                selector.Show();

                // Unlike Start, pointer info is refreshed only for items that report a price.
                if(taskStaticData.HasPrice)
                {
                    UpdatePointerInfo();
                }
            }
        }

        public override void Cancel()
        {
            // Cancelling discards the drag without creating task objects.
            EndDrag();
        }
    }
}
