/*
 * Dispatches SELECT_DELINQUENCY_TYPE with the inspector-set type when its toggle turns on.
 */
using UnityEngine;

namespace Game
{
	public class SelectDelinquencyTypeDispatcher : MonoBehaviour
	{
		[SerializeField]
		private int delinquencyType;

		public bool ToggleValue
		{
			set
			{
				if (value)
				{
					GameSignals.SELECT_DELINQUENCY_TYPE.Dispatch(this.delinquencyType);
				}
			}
		}
	}
}
