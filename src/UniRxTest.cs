/*
 * Logs a reactive HP value whenever it changes, starting at zero and increasing by one on each
 * left mouse button release.
 */
using UniRx;
using UnityEngine;

namespace Game
{
	class UniRxTest : MonoBehaviour
	{
		void Awake()
		{
			hp.Subscribe(
				value =>
				{
					Debug.Log($"HP: {value.ToString()}");
				}
			);

			hp.Value = 0;
		}

		private void Update()
		{
			if (Input.GetMouseButtonUp(0))
			{
				hp.Value += 1;
			}
		}

		private ReactiveProperty<int> hp = new ReactiveProperty<int>();
	}
}
