using UnityEngine;

namespace Common
{
    /// <summary>
    /// Where the pointer is in the world, as the reference camera sees it.
    /// </summary>
    public class CameraPointerInput : MonoBehaviour
    {
        [SerializeField]
        private Camera referenceCamera;

        private void Awake()
        {
            Assertion.AssertNotNull(referenceCamera);
        }

        public Vector3 PointerWorldPosition
        {
            get
            {
                Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
                position.z = 0;
                return position;
            }
        }
    }
}
