using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Signal = Common.Signal.Signal;

namespace Game
{
	/// <summary>
	/// Shows the selected lab's name and required objects, and renames the zone as the name field
	/// is edited.
	/// </summary>
	public class ScienceLabDetailsPanel : MonoBehaviour
	{
		[SerializeField]
		private InputField nameField;

		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsDisplay;
		
		private Option<Zone> selectedZone;
		private Action<Zone> onOpenMatcher;

		private void Awake()
		{
			Assertion.AssertNotNull(nameField);
			Assertion.AssertNotNull(requiredObjectsDisplay);

			// The panel closes when a load starts so it does not keep a zone from the old session.
			GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
			GameSignals.OPEN_SCIENCE_LAB_DETAILS.AddListener(OnOpen);
		}

		private void OnDestroy()
		{
			GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
			GameSignals.OPEN_SCIENCE_LAB_DETAILS.RemoveListener(OnOpen);
		}

		private static void ClosePanel(ISignalParameters parameters)
		{
			GameSignals.CLOSE_SCIENCE_LAB_DETAILS.Dispatch();
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");

			//Create this once.
			if (onOpenMatcher == null) onOpenMatcher = OnOpen;

			selectedZone.Match(onOpenMatcher);
		}

		private void OnOpen(Zone zone)
		{
			nameField.text = zone.Name;
			requiredObjectsDisplay.Open(zone);
		}

		public string ZoneName
		{
			set
			{
				// value is the current value of nameField, bound with OnValueChanged.
				// We want to ensure that if there is somehow no zone selected, we don't
				// try to perform an operation on a non-existent object.
				selectedZone.Match(new SetZoneNameMatcher(value));
			}
		}
	}
}
