/*
 * Thin wrapper over a legacy Animation and the body transform it moves. Stop also puts the body
 * back at local zero so no clip offset remains. Both references come from the inspector and are
 * asserted in Awake.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class BodyAnimation : AcademiaComponent
	{
		[SerializeField]
		private Animation cachedAnimation;
		[SerializeField]
		private Transform bodyTransform;
		private void Awake()
		{
			Assertion.AssertNotNull(cachedAnimation);
			Assertion.AssertNotNull(bodyTransform);
		}
		public void Play(string clip)
		{
			cachedAnimation.Play(clip);
		}
		public void Stop()
		{
			cachedAnimation.Stop();
			bodyTransform.localPosition = VectorUtils.ZERO;
		}
		public bool IsAnimating
		{
			get
			{
				return cachedAnimation.isPlaying;
			}
		}
	}
}
