using UnityEngine;

namespace Game
{
    /// <summary>
    /// The camera that looks at the lot: where it stands and how far it is zoomed out.
    /// SET_CAMERA_FOCUS moves it over a point, zoomed to the size given, if any.
    /// </summary>
    public class WorldCamera : AcademiaComponent
    {
        private void Awake()
        {
            GameSignals.SET_CAMERA_FOCUS.AddListener(Focus);
        }

        private void OnDestroy()
        {
            GameSignals.SET_CAMERA_FOCUS.RemoveListener(Focus);
        }

        private void Focus(SetCameraFocus focus)
        {
            transform.position = new Vector3(focus.position.x, focus.position.y, transform.position.z);
            if (focus.orthoSize.HasValue)
            {
                GetComponent<Camera>().orthographicSize = focus.orthoSize.Value;
            }
        }

        public Vector3 CameraLocalPosition => transform.localPosition;

        public float OrthographicSize => GetComponent<Camera>().orthographicSize;
    }
}
