/*
 * Keeps a HUD toggle interactable only while the principal's office zone exists and is usable and
 * a principal is present. This is rechecked on zone, principal and load signals. Completing the
 * PrincipalsOffice grant enables the toggle, may post a notification, and dispatches research
 * completion for "Principal". A flag that is cleared when loading starts or everything is cleared
 * holds back the "disabled" notification until a load finishes.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MainHudButtonHandler : AcademiaComponent
    {
        /// <summary>
        /// Compared with the GrantId of the completed grant instance.
        /// </summary>
        private static readonly string GRANT_ID = "PrincipalsOffice";

        [SerializeField]
        private Toggle toggle;

        [SerializeField]
        private TooltipDispatcher tooltipDispatcher = default;

        [SerializeField]
        private string enabledTooltipLocalizedKey;

        [SerializeField]
        private string disabledTooltipLocalizedKey;

        [SerializeField]
        private string localizedNotificationMessage;

        /// <summary>
        /// False from DESERIALIZATION_STARTED or CLEAR_ALL until DESERIALIZATION_DONE.
        /// </summary>
        private bool isDeserializationDone;

        [SerializeField]
        private string notificationMessage;

        private void Awake()
        {
            GameSignals.GRANT_COMPLETED.AddListener(OnGrantCompleted);
            GameSignals.DESERIALIZATION_DONE.AddListener(OnDeserializationDone);
            GameSignals.DESERIALIZATION_STARTED.AddListener(OnClearAll);
            GameSignals.ZONE_REQUIREMENTS_CHECKED.AddListener(CheckRequirements);
            GameSignals.ZONE_LABEL_UPDATED.AddListener(CheckRequirements);
            GameSignals.ZONE_REMOVED.AddListener(CheckRequirements);
            GameSignals.PRINCIPAL_HIRED.AddListener(CheckRequirements);
            GameSignals.PRINCIPAL_FIRED.AddListener(CheckRequirements);
            GameSignals.CLEAR_ALL.AddListener(OnClearAll);
        }

        private void OnClearAll(ISignalParameters parameters)
        {
            isDeserializationDone = false;
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            isDeserializationDone = true;
            // Runs one check as soon as loading finishes. Null is passed because CheckRequirements
            // never reads its parameters.
            CheckRequirements(null);
        }

        private void CheckRequirements(ISignalParameters parameters)
        {
            int zoneId = GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.Execute();

            Zone zone = ZoneUtils.GetZoneWithId(ZoneType.OFFICE.Id, zoneId);

            var principal = QueryManager.Query<GetPrincipalRequest, Principal>(GetPrincipalRequest.INSTANCE);
            // All three conditions must hold. Any later zone or principal signal can disable a
            // toggle that a grant completion enabled.
            EnableToggle(zone!=null && zone.IsUsable && principal != null);
        }

        private void OnGrantCompleted(ISignalParameters parameters)
        {
            if ((parameters.GetParameter("GrantInstance") as GrantInstance).GrantId == GRANT_ID)
            {
                EnableToggle(true);

                if (!string.IsNullOrEmpty(localizedNotificationMessage))
                {
                    NotificationManager.AddNotification(localizedNotificationMessage, null, true, null);
                }

                Common.Signal.Signal signal = GameSignals.COMPLETE_RESEARCH;
                signal.ClearParameters();
                signal.AddParameter("ResearchCategory", "Principal");
                signal.Dispatch();
            }
        }

        private void EnableToggle(bool flag)
        {
            // Returns when nothing changes, so the tooltip reset and notification happen only on
            // an actual change of state.
            if (toggle.interactable == flag)
            {
                return;
            }

            toggle.interactable = flag;

            if (flag)
            {
                tooltipDispatcher.Init(enabledTooltipLocalizedKey, enabledTooltipLocalizedKey, false);
            }
            else
            {
                tooltipDispatcher.Init(disabledTooltipLocalizedKey, disabledTooltipLocalizedKey, false);

                // A disable before loading has finished still switches the tooltip but posts no
                // notification.
                if (!isDeserializationDone)
                {
                    return;
                }

                if (string.IsNullOrEmpty(notificationMessage))
                {
                    return;
                }

                NotificationManager.AddNotification(notificationMessage, null, false, null);
            }
        }
    }
}
