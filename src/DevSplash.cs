/*
 * Shows the splash for a fixed duration with its input layer pushed, then requests a scene
 * transition that carries two delegates. One pops the layer, unloads the DevSplash scene and opens
 * the loading animation; the other dispatches the texture-packing start signal.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace Game
{
	public class DevSplash : MonoBehaviour
	{
		[SerializeField]
		private string inputLayerName;
		[SerializeField]
		private float duration = 3f;

		private System.Action transitionAction;
		private System.Action finishTransitionAction;

		private void Awake()
		{
			Assertion.AssertNotEmpty(inputLayerName);
			Assertion.Assert(duration > 0f);

			// The delegates are created once here, so the transition request receives ready
			// instances.
			transitionAction = TransitionAction;
			finishTransitionAction = () => GameSignals.START_TEXTURE_PACKING_PROCESS.Dispatch();

		}

		private void Start()
		{
			// The same layer name is popped in TransitionAction.
			InputLayerUtils.PushInputLayer(inputLayerName);

			MEC.Timing.RunCoroutine(ShowThenTransition());
		}

		private IEnumerator<float> ShowThenTransition()
		{
			yield return MEC.Timing.WaitForSeconds(duration);
		 
			GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(transitionAction,
				finishTransitionAction, false));
		}

		private void TransitionAction()
		{
			InputLayerUtils.PopInputLayer(inputLayerName);
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("DevSplash");
			GameSignals.OPEN_LOADING_ANIMATION_SCREEN.Dispatch();
		}
	}
}
