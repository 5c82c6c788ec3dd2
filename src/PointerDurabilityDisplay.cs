/*
 * Shows a label near the mouse when the hovered tile holds an object whose durability is shown and
 * not intact. Update follows the pointer with the reference camera each frame. UpdateTile resolves
 * the tile via "WorldCamera" on the grid set after deserialization, and re-evaluates only when the
 * pointer enters a different tile. Each new tile hides the label first; it is shown again only
 * when every check passes, with text naming the object through its translated tile data id.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PointerDurabilityDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private string referenceCameraName;
        [SerializeField] private GameObject rootDisplay;
        [SerializeField] private Text label;

        private Camera referenceCamera;
        private Transform selfTransform;
        private TileGrid grid;
        private Tile previousTile;
        private Camera worldCamera;

        private readonly LocalizedFormattedText brokenLabel = new LocalizedFormattedText(DurabilityState.BROKEN.TermId, 1);
        private readonly LocalizedFormattedText almostBrokenLabel =
            new LocalizedFormattedText(DurabilityState.ALMOST_BROKEN.TermId, 1);
        /// <summary>
        /// These are static, so all instances share them; parameter 0 is overwritten just before
        /// each use.
        /// </summary>
        private static readonly LocalizedFormattedText BROKEN_FORMATTED_TEXT = new LocalizedFormattedText(DurabilityState.BROKEN.TermId, 1);
        private static readonly LocalizedFormattedText ALMOST_BROKEN_FORMATTED_TEXT = new LocalizedFormattedText(DurabilityState.ALMOST_BROKEN.TermId, 1);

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
            Hide();
        }

        private void Update()
        {
            Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;
            // Z is zeroed so the label stays on the 2D plane.
            selfTransform.position = position;

            UpdateTile();
        }

        private void UpdateTile()
        {
            if (grid == null)
            {
                return;
            }

            Vector3 position = worldCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;

            Tile tile = grid.ResolveTileAtWorld(position);
            if (tile == null)
            {
                // An off-grid position leaves both the label and previousTile as they were.
                return;
            }

            if (tile == previousTile)
            {
                return;
            }

            // The finally block records the tile on every exit, including the early returns below.
            // As a result, a tile is evaluated once until the pointer moves to another tile.
            try
            {
                // Hiding first means every early return below leaves the label hidden for this
                // tile.
                Hide();

                TileItem tileItem = tile.GetItem("Objects");
                if (tileItem == null)
                {
                    return;
                }

                Durability durability = tileItem.ObjectData.GetComponent<Durability>();
                if (durability == null)
                {
                    return;
                }

                if (!durability.IsShown || durability.DurabilityView == null)
                {
                    return;
                }

                DurabilityState brokenState = durability.BrokenState;
                if (brokenState.Id == DurabilityState.INTACT.Id)
                {
                    // Intact objects get no label.
                    return;
                }

                if (brokenState.Id == DurabilityState.BROKEN.Id)
                {
                    // Parameter 0 takes the translation of the object's tile data id. The cast
                    // requires the durability component to be an ObjectDataClassAdapter; otherwise
                    // it throws InvalidCastException.
                    BROKEN_FORMATTED_TEXT.SetParameter(0,
                        LocalizationCenter.GetTranslation(
                            ((ObjectDataClassAdapter)durability).ObjectData.TileDataId));
                    this.label.text = BROKEN_FORMATTED_TEXT.ToString();
                }
                else
                {
                    // Any non-intact state other than BROKEN uses the almost-broken text.
                    ALMOST_BROKEN_FORMATTED_TEXT.SetParameter(0,
                        LocalizationCenter.GetTranslation(
                            ((ObjectDataClassAdapter)durability).ObjectData.TileDataId));
                    this.label.text = ALMOST_BROKEN_FORMATTED_TEXT.ToString();
                }

                Show();
            }
            finally
            {
                previousTile = tile;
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
