/*
 * Controls the mass-firing toggle and answers IS_MASS_FIRING_ENABLED from its state. Resetting
 * turns the toggle off and shows the lock icon, and enabling hides that icon again.
 */
namespace Game {
    using Common;
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.UI;

    public class MassFiringHandler : OfficeStaffLockedSelectableNotification {

        [SerializeField]
        private Toggle massFiringToggle;
        [SerializeField]
        private GameObject lockIcon;
        [SerializeField]
        private GameObject researchLockIcon;

        protected override void Awake() {
            base.Awake();
            GameQueries.IS_MASS_FIRING_ENABLED.RegisterProvider(a => this.massFiringToggle.isOn);
        }

        public override void ResetStates() {
            base.ResetStates();
            this.massFiringToggle.isOn = false;
            this.lockIcon.SetActive(true);
        }

        /// <summary>
        /// Locks the selectable, shows the disabled tooltip and resets the states without calling
        /// the base method; a notification is sent only when the research lock icon is hidden.
        /// </summary>
        protected override void DisableSelectable() {
            this.Selectable.interactable = false;
            this.TooltipDispatcher.Init(this.DisabledTooltipKey, this.DisabledTooltipKey, false);
            this.ResetStates();
            if (this.researchLockIcon.activeSelf) {
                return;
            }
            this.Notify();
        }

        protected override void EnableSelectable() {
            base.EnableSelectable();
            this.lockIcon.SetActive(false);
        }

    }

}
