/*
 * A tutorial list entry. Init stores the item, sets the label and puts the toggle in the shared
 * group. Setting ToggleValue to true dispatches SELECT_TUTORIAL with that item, and false does
 * nothing.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TutorialMenuEntry : MonoBehaviour
	{
		[SerializeField]
		private Text label = null;
		
		[SerializeField]
		private Toggle toggle = null;

		private TutorialItemData item;

		private void Awake()
		{
			Assertion.AssertNotNull(label);
			Assertion.AssertNotNull(toggle);
		}
		
		public void Init(TutorialItemData item, ToggleGroup group)
		{
			this.item = item;

			UpdateText();
			toggle.group = group;
		}

		public void Select()
		{
			toggle.isOn = true;
		}
		
		public bool ToggleValue
		{
			set
			{
				if (value)
				{
					Signal signal = GameSignals.SELECT_TUTORIAL;
					signal.ClearParameters();
					signal.AddParameter("TutorialItemData", item);
					signal.Dispatch();
				}
			}
		}
		
		public void UpdateText()
		{
			// Requires Init to have run, since it reads item.Id; the lookup key is "Tutorial/"
			// plus the id.
			label.text = LocalizationCenter.GetTranslation("Tutorial/" + item.Id);
		}
	}
}
