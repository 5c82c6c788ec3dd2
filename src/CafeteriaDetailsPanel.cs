/*
 * Fills the cafeteria details panel when the open signal carries a zone, and requests closing when
 * deserialization starts. The opened zone is kept in selectedZone so that the ZoneName setter
 * later renames that same zone through a matcher. Only when the signal's zone option holds a value
 * are the labels and the required objects display filled.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Panel that displays the details of a cafeteria.
    /// </summary>
    public class CafeteriaDetailsPanel : MonoBehaviour
    {
        [SerializeField]
        private Text headerLabel;

        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private Text dailyUsageLabel;

        [SerializeField]
        private RequiredObjectsDisplayHandler requiredObjectsDisplay;

        private Option<Zone> selectedZone;

        private Action<Zone> onOpenMatcher;

        private void Awake()
        {
            Assertion.AssertNotNull(headerLabel);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(dailyUsageLabel);
            Assertion.AssertNotNull(requiredObjectsDisplay);

            GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
            GameSignals.OPEN_CAFETERIA_DETAILS.AddListener(OnOpen);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
            GameSignals.OPEN_CAFETERIA_DETAILS.RemoveListener(OnOpen);
        }

        /// <summary>
        /// Closes the panel.
        /// </summary>
        private static void ClosePanel(ISignalParameters parameters)
        {
            // The panel is not hidden here; it dispatches the close signal for whatever listens to
            // it.
            GameSignals.CLOSE_CAFETERIA_DETAILS.Dispatch();
        }

        /// <summary>
        /// Opens the panel with a given zone.
        /// </summary>
        private void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            // The delegate to the zone overload is created once and then reused on every later
            // open.
            if (onOpenMatcher is null)
            {
                onOpenMatcher = OnOpen;
            }
            selectedZone.Match(onOpenMatcher);
        }

        private void OnOpen(Zone zone)
        {
            string defaultHeader =
                LocalizationCenter.GetTranslation("Cafeteria");

            // Staff-only zones get their own translated header instead of the default one.
            headerLabel.text = zone.StaffOnly
                ? LocalizationCenter.GetTranslation("StaffCafeteria") : defaultHeader;

            nameField.text = zone.Name;

            int dailyUsage =
                    GameQueries.GET_CAFETERIA_DAILY_USAGE.Execute(zone.Id);

            string dayTextTemplate =
                LocalizationCenter.GetTranslation("Day").ToLower();

            // Example: a daily usage of 12, with "Day" translated as "Day", is shown as "12/day".
            dailyUsageLabel.text = dailyUsage + "/" + dayTextTemplate;

            requiredObjectsDisplay.Open(zone);
        }

        /// <summary>
        /// Sets the zone name of the current selected zone.
        /// </summary>
        public string ZoneName
        {
            set
            {
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }
    }
}
