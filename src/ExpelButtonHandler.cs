/*
 * Adds a lock icon to a staff-locked selectable: disabling or resetting shows it, and enabling
 * hides it. Disabling skips the base version and sets the disabled tooltip itself.
 */
using TMPro;
using UnityEngine;

namespace Game
{
	public class ExpelButtonHandler : OfficeStaffLockedSelectableNotification
	{
		[SerializeField] private GameObject lockIcon;

		public override void ResetStates()
		{
			base.ResetStates();
			lockIcon.SetActive(true);
		}

		protected override void DisableSelectable()
		{
			Selectable.interactable = false;
			TooltipDispatcher.Init(DisabledTooltipKey, DisabledTooltipKey, false);
			ResetStates();
		}

		protected override void EnableSelectable()
		{
			base.EnableSelectable();
			lockIcon.SetActive(false);
		}
	}
}
