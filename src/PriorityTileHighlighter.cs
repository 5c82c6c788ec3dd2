/*
 * A pooled marker that shows a task priority for one actor kind on one tile, using one of two
 * child sprite renderers chosen by actor id. Init selects the renderer and ShowTile activates it.
 * MarkAsValid and MarkAsInvalid change its transparency, HideTile deactivates it, and Recycle
 * hands the object back to its SwarmItem.
 */
using Common;
using UnityEngine;

namespace Game {
    [RequireComponent(typeof(SwarmItem))]
    class PriorityTileHighlighter : AcademiaComponent {

        [SerializeField]
        SpriteRenderer workerPriorityImage;
        [SerializeField]
        SpriteRenderer janitorPriorityImage;

        /// <summary>
        /// Starts at NONE, so the first Init with the janitor or worker id selects a renderer. A
        /// repeated Init with the same id returns early.
        /// </summary>
        int actorId = TaskPriorityActor.NONE.Id;

        Transform selfTransform;
        SwarmItem swarm;
        SpriteRenderer selectedImage;
        Color validColor;
        Color invalidColor;

        public int ActorId => actorId;

        void Awake() {
            Assertion.AssertNotNull(workerPriorityImage);
            Assertion.AssertNotNull(janitorPriorityImage);
            selfTransform = transform;
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);

            // Both colors are white and differ only in alpha: 0.6 for valid and 0.2 for invalid.
            validColor = new Color(1, 1, 1, 0.6f);
            invalidColor = new Color(1, 1, 1, 0.2f);

            janitorPriorityImage.gameObject.Deactivate();
            workerPriorityImage.gameObject.Deactivate();
        }

        public void Init(int selectedPriorityMarker) {
            if (actorId == selectedPriorityMarker) {
                return;
            }
            actorId = selectedPriorityMarker;

            // Switching actor hides the other renderer, which may still be active on a reused
            // marker. MarkAsValid, MarkAsInvalid and HideTile all need selectedImage to have been
            // set here.
            if (selectedPriorityMarker == TaskPriorityActor.JANITOR.Id) {
                selectedImage = janitorPriorityImage;
                workerPriorityImage.gameObject.Deactivate();
            }

            if (selectedPriorityMarker == TaskPriorityActor.WORKER.Id) {
                selectedImage = workerPriorityImage;
                janitorPriorityImage.gameObject.Deactivate();
            }
        }

        public void MarkAsValid() {
            selectedImage.color = validColor;
        }

        public void MarkAsInvalid() {
            selectedImage.color = invalidColor;
        }

        public void SetPosition(Vector3 position) {
            selfTransform.position = position;
        }

        public void ShowTile() {
            // Until Init selects a renderer, nothing is shown. A shown tile starts with the
            // invalid tint, so callers set validity afterwards.
            if (selectedImage == null) {
                return;
            }
            selectedImage.gameObject.Activate();
            selectedImage.color = invalidColor;
        }

        public void HideTile() {
            selectedImage.gameObject.Deactivate();
        }

        public void Recycle() {
            swarm.Recycle();
        }
    }
}
