/*
 * Registers its target object under an id with the UI visibility system on Awake, optionally
 * hiding it at that point, and removes the registration on destroy.
 */
using Common;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game
{
	public class UiVisibilityItem : AcademiaComponent
	{
		[SerializeField]
		private string id = null;
		
		/// <summary>
		/// Keeps values that were serialized under the old field name rootObject.
		/// </summary>
		[FormerlySerializedAs("rootObject")]
		[SerializeField]
		private GameObject targetRootObject = null;

		[SerializeField]
		private bool hiddenByDefault = false;

		private void Awake()
		{
			Assertion.AssertNotEmpty(id);
			Assertion.AssertNotNull(targetRootObject);

			GameSignals.REGISTER_UI_VISIBILITY.Dispatch(new RegisterUiVisibility(id, targetRootObject));

			if (hiddenByDefault)
			{
				targetRootObject.SetActive(false);
			}
		}
		
		private void OnDestroy()
		{
			GameSignals.REMOVE_UI_VISIBILITY.Dispatch(new RegisterUiVisibility(id, targetRootObject));
		}
	}
}
