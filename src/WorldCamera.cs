using UnityEngine;

namespace Game
{
    /// <summary>
    /// The camera that looks at the lot: where it stands and how far it is zoomed out.
    /// </summary>
    public class WorldCamera : AcademiaComponent
    {
        public Vector3 CameraLocalPosition => transform.localPosition;

        public float OrthographicSize => GetComponent<Camera>().orthographicSize;
    }
}
