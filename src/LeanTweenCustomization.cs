using Common;
using Common.Time;

namespace Game {
    /// <summary>
    /// Customizes LeanTween to use game time instead of real time.
    /// </summary>
    internal class LeanTweenCustomization : AcademiaComponent {
        /// <summary>
        /// Assigned in Start, so Update reads it only after Start has run; LeanTween steps by this
        /// timeline's delta rather than real frame time.
        /// </summary>
        private TimeReference worldTimeReference;

        private void Awake() {
            // Reserves room for 5000 simultaneous tweens.
            LeanTween.init(5000);
        }

        private void Start() {
            worldTimeReference = TimeReferencePool.GetInstance().Get("WorldTimeline").Value;
            Assertion.AssertNotNull(worldTimeReference);
        }

        private void Update() {
            // Setting the manual delta each frame makes tweens pause and speed up with the world
            // timeline.
            LeanTween.dtManual = worldTimeReference.DeltaTime;
        }
    }
}
