/*
 * One report row for a trash dumpster. Init stores the dumpster, caches its view's world position
 * and labels the row with its tile coordinates. UpdateDisplay shows the dumpster's free share on
 * the bar, and FocusObject sends the camera to the cached position and closes the reports panel.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TrashDumpsterItem : AcademiaComponent
    {
        [SerializeField] private ColoredValueBar progressBar;
        [SerializeField] private Text objectName;

        private TrashDumpster trashDumpster;
        private Vector3 cachedPosition;
        private SwarmItem swarm;

        private void Awake()
        {
            Assertion.AssertNotNull(progressBar);
            // The bar shows the free space as a ratio, so it is full at 1.
            progressBar.MaxValue = 1f;

            swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(TrashDumpster trashDumpster)
        {
            this.trashDumpster = trashDumpster;
            // The dumpster must be an ObjectDataClassAdapter to reach its view; any other type
            // throws InvalidCastException here.
            TileItemView trashDumpsterView = ((ObjectDataClassAdapter)trashDumpster).ObjectData.View;
            cachedPosition = trashDumpsterView.CachedTransform.position;
            Common.Math.IntVector2 trashDumpsterPos = trashDumpsterView.TileItem.Position;
            // E.g. a dumpster on tile (12, 5) gets the label "(12, 5)".
            objectName.text = "(" + trashDumpsterPos.x + ", " + trashDumpsterPos.y + ")";
        }

        public void UpdateDisplay()
        {
            // E.g. a fullness ratio of 0.6 gives a bar value of 0.4.
            progressBar.Value = 1 - trashDumpster.GetFullnessRatio();
        }

        public void FocusObject()
        {
            // Uses the position cached in Init, so the camera goes where the view stood when the
            // row was set up.
            GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(cachedPosition));
            GameSignals.TOGGLE_OFF_REPORTS_PANEL.Dispatch();
        }

        public void Recycle()
        {
            swarm.Recycle();
        }
    }
}
