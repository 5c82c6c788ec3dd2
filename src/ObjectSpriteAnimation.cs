using Common;
using Common.Time;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The frames that an object's sprite plays, by the animation's name, in world time: the
    /// prepared animation loops; another that is played runs once for its duration and the
    /// prepared one comes back after it. The art is blank, so only the animation and its time are
    /// kept.
    /// </summary>
    public class ObjectSpriteAnimation : MonoBehaviour
    {
        [SerializeField]
        private string loopedAnimation = "Idle";

        [SerializeField]
        private float duration = 1f;

        private TimeReference worldTime;
        private float elapsed;

        /// <summary>
        /// Scales the duration: a larger one plays more slowly.
        /// </summary>
        public float DurationMultiplier { get; set; } = 1f;

        /// <summary>
        /// What it plays; null before it is prepared.
        /// </summary>
        public string CurrentAnimation { get; private set; }

        private void Awake()
        {
            worldTime = TimeReferencePool.GetInstance().Get("WorldTimeline").Value;
        }

        /// <summary>
        /// Starts its looped animation.
        /// </summary>
        public void Prepare()
        {
            Play(loopedAnimation);
        }

        public void Play(string animationName)
        {
            Assertion.AssertNotEmpty(animationName, "animationName");
            CurrentAnimation = animationName;
            elapsed = 0f;
        }

        private void Update()
        {
            if (CurrentAnimation == null)
            {
                return;
            }
            elapsed += worldTime.DeltaTime;
            float length = duration * DurationMultiplier;
            if (elapsed < length)
            {
                return;
            }
            elapsed -= length;
            if (CurrentAnimation != loopedAnimation)
            {
                CurrentAnimation = loopedAnimation;
            }
        }
    }
}
