/*
 * Shows a label that follows the mouse and reports the hovered tile's grid position and dirt
 * value. Each frame, Update moves the object under the pointer using the reference camera.
 * UpdateTile then resolves the tile through "WorldCamera" against a grid that is only set once
 * deserialization finishes. The label is rebuilt only when the hovered tile changes.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PointerDebugDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private string referenceCameraName;
        [SerializeField] private GameObject rootDisplay;
        [SerializeField] private Text label;

        private Camera referenceCamera;
        private Transform selfTransform;
        private TileGrid grid;
        private Tile currentTile;
        private Camera worldCamera;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(rootDisplay);
            Assertion.AssertNotNull(label);
            Assertion.AssertNotEmpty(referenceCameraName);

            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
            worldCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");
            selfTransform = GetComponent<Transform>();
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            // Starts hidden; the label appears only after a tile has been resolved.
            Hide();
        }

        private void Update()
        {
            Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            // Zeroing z keeps the display on the 2D plane whatever the camera's depth.
            position.z = 0;
            selfTransform.position = position;

            UpdateTile();
        }

        private void UpdateTile()
        {
            // No grid exists until DESERIALIZATION_DONE fires, so no tile lookup happens before
            // then.
            if (grid == null)
            {
                return;
            }

            Vector3 position = worldCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;

            Tile tile = grid.ResolveTileAtWorld(position);
            if (tile == null)
            {
                Hide();
                return;
            }

            // Same tile as last time: the label text is already current, so rebuilding is skipped.
            if (currentTile == tile)
            {
                return;
            }

            currentTile = tile;

            int dirt = 0;
            ObjectData dirtObject = tile.GetItem("Dirt")?.ObjectData;
            if (dirtObject != null)
            {
                Option<DirtData> dirtData = dirtObject.GetComponentAsOption<DirtData>();
                // A dirt object without DirtData gives 0 through OnNone. For tile (3, 5) with dirt
                // value 2, the label reads "(3, 5); Dirt: 2)".
                dirt = dirtData.MatchExplicit<GetDirtValueMatcher, int>(new GetDirtValueMatcher());
            }

            label.text = $"({tile.Position.x}, {tile.Position.y}); Dirt: {dirt})";
            Show();
        }

        private readonly struct GetDirtValueMatcher : IFuncOptionMatcher<DirtData, int>
        {
            public int OnSome(DirtData dirtData)
            {
                return dirtData.DirtValue;
            }

            public int OnNone()
            {
                return 0;
            }
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            grid = TileUtils.ResolveTileGrid();
            Assertion.AssertNotNull(grid);
        }

        private void Hide()
        {
            rootDisplay.Deactivate();
        }

        private void Show()
        {
            rootDisplay.Activate();
        }
    }
}
