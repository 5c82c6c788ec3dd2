/*
 * One report row for a trash can. Init stores the can, caches its view's world position and labels
 * the row with its tile coordinates. UpdateDisplay shows the can's free share on the bar, and
 * FocusObject sends the camera to the cached position and closes the reports panel.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TrashCanItem : AcademiaComponent
    {
        [SerializeField] private ColoredValueBar progressBar;
        [SerializeField] private Text objectName;

        private TrashCan trashCan;
        private Vector3 cachedPoistion;
        private SwarmItem swarm;

        private void Awake()
        {
            Assertion.AssertNotNull(progressBar);
            // The bar shows the free space as a ratio, so it is full at 1.
            progressBar.MaxValue = 1f;

            swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(TrashCan trashCan)
        {
            this.trashCan = trashCan;
            // The can must be an ObjectDataClassAdapter to reach its view; any other type throws
            // InvalidCastException here.
            TileItemView trashCanView = ((ObjectDataClassAdapter)trashCan).ObjectData.View;
            cachedPoistion = trashCanView.CachedTransform.position;
            Common.Math.IntVector2 trashDumpsterPos = trashCanView.TileItem.Position;
            // E.g. a can on tile (3, 7) gets the label "(3, 7)".
            objectName.text = "(" + trashDumpsterPos.x + ", " + trashDumpsterPos.y + ")";
        }

        public void UpdateDisplay()
        {
            // E.g. a fullness ratio of 0.25 gives a bar value of 0.75.
            progressBar.Value = 1 - trashCan.GetFullnessRatio();
        }

        public void FocusObject()
        {
            GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(cachedPoistion));
            GameSignals.TOGGLE_OFF_REPORTS_PANEL.Dispatch();
        }

        public void Recycle()
        {
            swarm.Recycle();
        }
    }
}
