/*
 * Scrolls a cloud layer by feeding a moving offset and a visibility value to a material each
 * frame. The offset drifts opposite to the configured direction at a fixed speed on the world
 * timeline, and jumps to a random spot after a load and on each new day. Visibility fades in as
 * the world camera's orthographic size grows. A settings signal hides the quad and stops the
 * per-frame updates.
 */
using Common;
using Common.Signal;
using Common.Time;
using UnityEngine;

namespace Game
{
    public partial class CloudsHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private MeshRenderer quad;

        [SerializeField]
        private Material material;

        [SerializeField]
        private float velocity = 0.1f;

        [SerializeField]
        private Vector2 direction = new Vector2(0.5f, 1f);

        [SerializeField]
        private float minOrthoSizeForVisibleClouds = 0.5f;

        [SerializeField]
        private float maxOrthoSizeForVisibleClouds = 1.8f;

        [SerializeField]
        private bool cloudsEnabled = true;

        private Vector2 position;

        private int offsetX;

        private int offsetY;

        private int visibility;

        private TimeReference timeReference;

        private Camera worldCamera;

        private Vector2 normalizedDirection;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(quad);
            Assertion.AssertNotNull(material);
            quad.sortingLayerName = "Clouds";
            // Property ids are looked up once so each frame's SetFloat calls use integer ids.
            offsetX = Shader.PropertyToID("_offsetX");
            offsetY = Shader.PropertyToID("_offsetY");
            visibility = Shader.PropertyToID("_visibility");
            timeReference = TimeReferencePool.GetInstance().Get("WorldTimeline").Value;
            worldCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");
            // Negated so the offset moves against the configured direction; for (0.5, 1) this is
            // about (-0.45, -0.89).
            normalizedDirection = -direction.normalized;
            AddSignalListener(GameSignals.TILE_GRID_INITIALIZATION_DONE, OnGridPrepared);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, ShowNewClouds);
            AddSignalListener(GameSignals.DAY_CHANGED, ShowNewClouds);
            GameSignals.APPLY_CLOUDS_SETTINGS_TOGGLE.AddListener(ApplyCloudsSettings);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.APPLY_CLOUDS_SETTINGS_TOGGLE.RemoveListener(ApplyCloudsSettings);
        }

        private void ApplyCloudsSettings(VideoSettingsParameter parameter)
        {
            cloudsEnabled = parameter.ToggleValue;
            quad.gameObject.SetActive(cloudsEnabled);
        }

        private void ShowNewClouds(ISignalParameters parameters)
        {
            // Places the layer at a fresh offset in [-1000, 1000] on both axes.
            position.x = Random.Range(-1000f, 1000f);
            position.y = Random.Range(-1000f, 1000f);
        }

        private void Update()
        {
            if (!cloudsEnabled)
            {
                return;
            }
            // With velocity 0.1 and a world delta time of 1, the offset moves about (-0.045,
            // -0.089).
            position += normalizedDirection * (velocity * timeReference.DeltaTime);
            material.SetFloat(offsetX, position.x);
            material.SetFloat(offsetY, position.y);
            material.SetFloat(visibility, ResolveVisibility());
        }

        /// <summary>
        /// Clouds are hidden when zoomed in below 0.5 and fully visible above 1.8; in between,
        /// visibility is linear, e.g. size 1.15 gives 0.5.
        /// </summary>
        private float ResolveVisibility()
        {
            if (worldCamera.orthographicSize < minOrthoSizeForVisibleClouds)
            {
                return 0f;
            }
            if (worldCamera.orthographicSize > maxOrthoSizeForVisibleClouds)
            {
                return 1f;
            }
            return Mathf.InverseLerp(
                minOrthoSizeForVisibleClouds,
                maxOrthoSizeForVisibleClouds,
                worldCamera.orthographicSize);
        }
    }
}
