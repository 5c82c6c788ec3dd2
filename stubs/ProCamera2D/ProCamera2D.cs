// Stand-in for the ProCamera2D camera asset and its pan-and-zoom extension: the extension zooms
// the camera that ProCamera2D drives by the zoom input it is given each frame. Nothing pans here.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>
    /// The asset's main component, on the camera that it drives.
    /// </summary>
    public class ProCamera2D : MonoBehaviour
    {
        /// <summary>The smallest orthographic size that zooming in reaches.</summary>
        private const float MIN_SIZE = 0.1f;

        public Camera GameCamera => GetComponent<Camera>();

        /// <summary>Grows the camera's orthographic size by the amount: a positive amount zooms out.</summary>
        public void Zoom(float zoomAmount)
        {
            Camera gameCamera = GameCamera;
            gameCamera.orthographicSize = Mathf.Max(MIN_SIZE, gameCamera.orthographicSize + zoomAmount);
        }
    }

    /// <summary>
    /// The pan-and-zoom extension, beside ProCamera2D: after each frame's input it zooms by
    /// ZoomInput times its zoom speed.
    /// </summary>
    public class ProCamera2DPanAndZoom : MonoBehaviour
    {
        [SerializeField]
        private float zoomSpeed = 1f;

        public float ZoomInput { get; set; }

        private void LateUpdate()
        {
            if (ZoomInput != 0f)
            {
                GetComponent<ProCamera2D>().Zoom(ZoomInput * zoomSpeed);
            }
        }
    }
}
