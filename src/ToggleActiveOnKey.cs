/*
 * Each press of the configured key flips the active state of every target on its own, so active
 * targets hide and inactive ones show.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class ToggleActiveOnKey : AcademiaComponent
	{
		[SerializeField]
		private KeyCode key = KeyCode.Space;

		[SerializeField]
		private GameObject[] targets;

		private void Update()
		{
			if(Input.GetKeyDown(key))
			{
				for(int i = 0, j = targets.Length; i < j; i ++)
				{
					targets[i].SetActive(!targets[i].activeSelf);
				}
			}
		}
	}
}
