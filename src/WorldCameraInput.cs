/*
 * Handles world camera input each frame through the input processor. While the pointer is not over
 * UI, it reports camera movement and feeds scroll-wheel or button zoom into the pan-and-zoom
 * component. Awake snapshots the camera's size and position, and ON_CAMERA_MOVE_AND_ZOOM fires
 * only on frames where either differs from the last snapshot, which is then updated. A signal
 * listener can switch the pan-and-zoom component off and on.
 */
using Common;
using Common.Query;
using Com.LuisPedroFonseca.ProCamera2D;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    internal class WorldCameraInput : AcademiaComponent
    {
        #region Serialized

        [SerializeField]
        private InputProcessor inputProcessor;

        [SerializeField]
        private ProCamera2D proCamera;

        [SerializeField]
        private ProCamera2DPanAndZoom panZoom;

        [SerializeField]
        private WorldCamera worldCamera;

        #endregion

        #region Non Serialized

        private EventSystem eventSystem;
        private Vector3 currentLocation;
        private float currentOrthographicSize;
        private Player player;
        private const string MOUSE_SCROLL_WHEEL = "Mouse ScrollWheel";
        private const string ZOOM_OUT = "ZoomOut";
        private const string ZOOM_IN = "ZoomIn";

        #endregion

        #region Unity Methods

        private void Awake()
        {
            Assertion.AssertNotNull(inputProcessor);
            Assertion.AssertNotNull(proCamera);
            Assertion.AssertNotNull(panZoom);
            currentLocation = worldCamera.CameraLocalPosition;
            currentOrthographicSize = worldCamera.OrthographicSize;
            // Rewired player 0 supplies the ZoomIn and ZoomOut buttons.
            player = ReInput.players.GetPlayer(0);
            eventSystem = QuerySystem.Query<EventSystem>("GetEventSystem");
            // Tutorials and the tutorial prompt lock the camera's pan and zoom and free it again.
            GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM.AddListener(allow => panZoom.enabled = allow);

            inputProcessor.SetInputProcess(()=>
                                            {
                                                // Over UI the whole frame is skipped, including the
                                                // snapshot, so a camera change made then is reported
                                                // on the first frame after the pointer leaves.
                                                if(eventSystem.IsPointerOverGameObject())
                                                {
                                                    return;
                                                }
                                                if(!worldCamera.OrthographicSize.TolerantEquals(currentOrthographicSize) ||
                                                    (worldCamera.CameraLocalPosition != currentLocation))
                                                {
                                                    GameSignals.ON_CAMERA_MOVE_AND_ZOOM.Dispatch();
                                                    currentOrthographicSize = worldCamera.OrthographicSize;
                                                    currentLocation = worldCamera.CameraLocalPosition;
                                                }

                // Scroll is negated: scrolling up by 0.1 gives a ZoomInput of -0.1.
                panZoom.ZoomInput = Input.GetAxis(MOUSE_SCROLL_WHEEL) * -1.0f;
                // Buttons apply only when there is no scroll; ZoomOut gives +0.05 and ZoomIn gives
                // -0.05 each frame, and ZoomOut wins if both are held.
                if (Mathf.Approximately(panZoom.ZoomInput, 0.0f))
                {
                    if (player.GetButton(ZOOM_OUT))
                    {
                        panZoom.ZoomInput = 0.05f;
                    }
                    else if(player.GetButton(ZOOM_IN))
                    {
                        panZoom.ZoomInput = -0.05f;
                    }
                }
            });
        }

        #endregion
    }
}
