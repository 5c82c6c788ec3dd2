/*
 * Closes the linked GUI panel whenever the pointer input mode changes to anything other than zone
 * editing.
 */
using UnityEngine;
using Common;
using Common.Signal;

namespace Game
{
	public class CloseOnChangePointerBehaviour : AcademiaComponent
	{
		[SerializeField]
		private GuiPanelHandler panelHandler;

		private void Awake()
		{
			Common.Assertion.AssertNotNull(panelHandler);
			GameSignals.CHANGE_POINTER_BEHAVIOUR.AddListener(OnChangePointerBehaviour);
		}

		private void OnDestroy()
		{
			GameSignals.CHANGE_POINTER_BEHAVIOUR.RemoveListener(OnChangePointerBehaviour);
		}

		private void OnChangePointerBehaviour(ISignalParameters parameters)
		{
			// A missing InputMode parameter leaves the empty string, and a value that is not a
			// string becomes null; both differ from "ZoneEdit" and close the panel.
			string text = string.Empty;
			if (parameters.HasParameter("InputMode"))
			{
				text = (parameters.GetParameter("InputMode") as string);
			}
			if (text != "ZoneEdit")
			{
				panelHandler.Close();
			}
		}
	}
}
