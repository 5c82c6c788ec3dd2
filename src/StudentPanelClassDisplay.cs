/*
 * Declares only a serialized item prefab field, with no methods.
 */
using UnityEngine;

namespace Game
{
	class StudentPanelClassDisplay : MonoBehaviour
	{
		[SerializeField]
		private GameObject itemPrefab;
	}
}
