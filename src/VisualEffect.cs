using System.Collections;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// An effect played over the world (smoke, a sickness cloud): pooled, it goes back to its pool
    /// once stopped for good and faded out.
    /// </summary>
    public class VisualEffect : MonoBehaviour
    {
        /// <summary>
        /// Seconds that it takes to fade out once it is stopped for good.
        /// </summary>
        [SerializeField]
        private float fadeDuration = 1f;

        public bool Playing { get; private set; }

        public void Play()
        {
            Playing = true;
        }

        public void Stop()
        {
            Playing = false;
        }

        /// <summary>
        /// Stops it, and hands it back to its pool once it has faded out.
        /// </summary>
        public void TimedRecycle()
        {
            Stop();
            StartCoroutine(RecycleAfterFade());
        }

        private IEnumerator RecycleAfterFade()
        {
            yield return new WaitForSeconds(fadeDuration);
            GetComponent<SwarmItem>().Recycle();
        }
    }

    /// <summary>
    /// Stops a character's effect for good, if it has one.
    /// </summary>
    public readonly struct TimedRecycleVisualEffectMatcher : Common.IOptionMatcher<VisualEffect>
    {
        public void OnSome(VisualEffect effect)
        {
            effect.TimedRecycle();
        }

        public void OnNone()
        {
        }
    }
}
