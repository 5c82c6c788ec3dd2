using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A control that only the office staff can act on (expelling, mass firing): it is locked,
    /// with its disabled tooltip, while the school has no principal in a usable office, and
    /// unlocked with its enabled tooltip once it has. Each change is acted on once; a control may
    /// also tell the player when it locks (Notify).
    /// </summary>
    public abstract class OfficeStaffLockedSelectableNotification : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private Selectable selectable;

        [SerializeField]
        private TooltipDispatcher tooltipDispatcher;

        [SerializeField]
        private string enabledTooltipKey;

        [SerializeField]
        private string disabledTooltipKey;

        [SerializeField]
        private string notificationKey;

        private bool? unlocked;

        protected Selectable Selectable => selectable;

        protected TooltipDispatcher TooltipDispatcher => tooltipDispatcher;

        protected string DisabledTooltipKey => disabledTooltipKey;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(selectable);
            Assertion.AssertNotNull(tooltipDispatcher);
            AddSignalListener(GameSignals.ZONE_REQUIREMENTS_CHECKED, CheckOfficeStaff);
            AddSignalListener(GameSignals.ZONE_REMOVED, CheckOfficeStaff);
            AddSignalListener(GameSignals.PRINCIPAL_HIRED, CheckOfficeStaff);
            AddSignalListener(GameSignals.PRINCIPAL_FIRED, CheckOfficeStaff);
            CheckOfficeStaff(null);
        }

        private void CheckOfficeStaff(ISignalParameters parameters)
        {
            Zone office = ZoneUtils.GetZoneWithId(ZoneType.OFFICE.Id, GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.Execute());
            bool staffed = office != null && office.IsUsable && GameQueries.GET_PRINCIPAL_COUNT.Execute() > 0;
            if (unlocked == staffed)
            {
                return;
            }

            unlocked = staffed;
            if (staffed)
            {
                EnableSelectable();
            }
            else
            {
                DisableSelectable();
            }
        }

        protected virtual void EnableSelectable()
        {
            selectable.interactable = true;
            tooltipDispatcher.Init(enabledTooltipKey, enabledTooltipKey, false);
        }

        protected virtual void DisableSelectable()
        {
            selectable.interactable = false;
            tooltipDispatcher.Init(disabledTooltipKey, disabledTooltipKey, false);
        }

        /// <summary>
        /// Tells the player that the control is locked.
        /// </summary>
        protected void Notify()
        {
            if (!string.IsNullOrEmpty(notificationKey))
            {
                NotificationManager.AddNotification(notificationKey, null, false, null);
            }
        }
    }
}
