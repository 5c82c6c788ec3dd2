/*
 * Turns left clicks on the world into tile context requests. The input processor calls
 * DoLeftClickUpdate, which ignores clicks over UI and feeds a ClickResolver that has
 * OpenTileContext as its callback. That callback starts a coroutine which runs one frame later.
 * The coroutine drops the click in any of these cases: a goon, staff, student, principal or
 * teacher panel is open, zone edit mode is on, no tile lies under the mouse, or the top item is on
 * the floor layer. Otherwise it dispatches OPEN_TILE_CONTEXT with the tile and its top item.
 */
using UnityEngine;
using Gui;
using Common;
using Common.Signal;
using Common.Query;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.Serialization;

namespace Game
{
    internal class GridSelector : AcademiaComponent
    {
        #region Serialized

        [SerializeField]
        private string referenceCameraName;

        [SerializeField]
        private InputProcessor leftClickInputProcessor;

        [SerializeField]
        private InputProcessor rightClickInputProcessor;

        #endregion

        #region Non Serialized

        private EventSystem eventSystem;
        private Camera referenceCamera;
        private ClickResolver leftClickResolver;
        /// <summary>
        /// Mouse button index passed to the ClickResolver; 0 is the left button in Unity input.
        /// </summary>
        private const int LEFT_CLICK = 0;

        #endregion

        #region Unity Methods

        private void Awake()
        {
            Assertion.AssertNotEmpty(referenceCameraName);
            Assertion.AssertNotNull(leftClickInputProcessor);
            Assertion.AssertNotNull(rightClickInputProcessor);
            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
            leftClickResolver = new ClickResolver(LEFT_CLICK, OpenTileContext);
            leftClickInputProcessor.SetInputProcess(DoLeftClickUpdate);
        }

        private void Start()
        {
            // Looked up in Start rather than Awake, and DoLeftClickUpdate relies on it being set.
            eventSystem = QuerySystem.Query<EventSystem>("GetEventSystem");
        }

        #endregion

        #region Private Methods

        private void DoLeftClickUpdate()
        {
            if(eventSystem.IsPointerOverGameObject())
            {
                return;
            }
            leftClickResolver.Update();
        }

        private void OpenTileContext()
        {
            StartCoroutine(OpenTileContextLater());
            
        }

        private IEnumerator OpenTileContextLater()
        {
            // Because the checks below run one frame later, they see any panel that was opened
            // while the same click was being handled.
            yield return null;

            if(GameQueries.IS_GOON_CONTEXT_OPENED.Execute() ||
               GameQueries.IS_STAFF_CONTEXT_OPENED.Execute() ||
               GameQueries.IS_STUDENT_PROFILE_OPENED.Execute() ||
               GameQueries.IS_PRINCIPAL_CONTEXT_OPENED.Execute() ||
               GameQueries.IS_TEACHER_CONTEXT_OPENED.Execute())
            {
                yield break;
            }

            Tile tile = TileUtils.ResolveTile(referenceCamera.ScreenToWorldPoint(Input.mousePosition));
            if (tile == null)
            {
                yield break;
            }

            if (GameQueries.IS_ZONE_EDIT_MODE.Execute())
            {
                yield break;
            }

            TileItem topItem = ResolveTopItem(tile);
            if (topItem != null)
            {
                if ("Floor".EqualsFast(topItem.Layer))
                {
                    yield break;
                }

                Signal signal = GameSignals.OPEN_TILE_CONTEXT;
                // The signal object is shared, so old parameters are cleared before Tile and
                // TileItem are added.
                signal.ClearParameters();
                signal.AddParameter("Tile", tile);
                signal.AddParameter("TileItem", topItem);
                signal.Dispatch();

	            GameSignals.UI_CLICKED.Dispatch();
            }
        }

        /// <summary>
        /// Picks what a click on the tile refers to: task items first, then the "Objects" item when
        /// the tile has object UI, then the first non-null item in TileLayers.ORDERED_LAYERS order.
        /// It returns null when all of these are empty.
        /// </summary>
        private static TileItem ResolveTopItem(Tile tile)
        {
            if (tile.HasTaskItems)
            {
                return tile.GetTopTaskItem();
            }

            if (tile.HasObjectUi)
            {
                return tile.GetItem("Objects");
            }

            for (int i = 0; i < TileLayers.ORDERED_LAYERS.Length; i++)
            {
                TileItem item = tile.GetItem(TileLayers.ORDERED_LAYERS[i]);
                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }
        #endregion
    }
}
