// Stand-in for the ProCamera2D camera asset and its pan-and-zoom extension: the extension zooms
// the camera that ProCamera2D drives by the zoom input it is given each frame. The camera keeps its
// targets (a transform each, with its influence and offset); nothing pans here.
using System.Collections.Generic;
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

        /// <summary>The camera of the scene, once it has woken.</summary>
        public static ProCamera2D Instance { get; private set; }

        /// <summary>What the camera follows; the scene sets the first (the pan target).</summary>
        [SerializeField]
        private List<CameraTarget> cameraTargets = new List<CameraTarget>();

        public List<CameraTarget> CameraTargets => cameraTargets;

        private void Awake()
        {
            Instance = this;
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            cameraTargets.Add(target);
            return target;
        }

        /// <summary>Drops the transform's target (at once: nothing is eased here).</summary>
        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            cameraTargets.RemoveAll(target => target.TargetTransform == targetTransform);
        }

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

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>A transform that the camera follows, with its pull on each axis and its offset.</summary>
    [System.Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;

        public float TargetInfluence
        {
            set
            {
                TargetInfluenceH = value;
                TargetInfluenceV = value;
            }
        }
    }
}
