/*
 * Shows and edits a clinic zone's details. The open signal supplies an optional zone; when one is
 * present, its ClinicMedicine component selects the matching medicine quality, and the selection
 * observer fills the quality name, cost per use, recovery effect and tooltip. The same open also
 * fills the name, required objects, daily usage and the school-wide sick count, and greys out the
 * medicine buttons while the MedicineOptions research is locked. The next and previous buttons
 * step the selection and write the chosen quality id back to the clinic.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ClinicDetailsPanel : AcademiaComponent
    {
        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private Text dailyUsageLabel;

        [SerializeField]
        private Text sickStudentsLabel;

        [SerializeField]
        private Text medicineQualitySelectionLabel;

        [SerializeField]
        private Text costPerUseLabel;

        [SerializeField]
        private Text recoveryEffectValueLabel;

        [SerializeField]
        private PointerFollowingTooltipDispatcher tooltipDispatcher;

        [SerializeField]
        private RequiredObjectsDisplayHandler requiredObjectsDisplay;

        [SerializeField]
        private Image[] disabledBackgrounds;

        [SerializeField]
        private Button previousMedicineButton;

        [SerializeField]
        private Button nextMedicineButton;

        /// <summary>
        /// Holds the current medicine quality among all defined ones; the observer added in Awake
        /// refreshes the medicine labels when it changes.
        /// </summary>
        private readonly SelectionSequence<MedicineQuality> medicineQualitySelection =
            new SelectionSequence<MedicineQuality>(MedicineQuality.ALL);

        /// <summary>
        /// Localized format with one parameter, filled with the selected quality's cost.
        /// </summary>
        private readonly LocalizedFormattedText costPerUseText =
            new LocalizedFormattedText("CostPerUse", 1);

        private Option<Zone> selectedZone;

        private Option<ClinicMedicine> selectedZoneClinicMedicine;

        /// <summary>
        /// Delegates are cached so passing them to Match does not create a new delegate on each
        /// call.
        /// </summary>
        private Action<ClinicMedicine> updateClinicMedicineInfoMatcher;

        private Action<Zone> onOpenMatcher;

        private void Awake()
        {
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(dailyUsageLabel);
            Assertion.AssertNotNull(sickStudentsLabel);
            Assertion.AssertNotNull(requiredObjectsDisplay);
            Assertion.AssertNotNull(medicineQualitySelectionLabel);
            Assertion.AssertNotNull(costPerUseLabel);
            Assertion.AssertNotNull(recoveryEffectValueLabel);
            Assertion.AssertNotNull(tooltipDispatcher);
            Assertion.Assert(disabledBackgrounds.Length > 0);
            Assertion.AssertNotNull(previousMedicineButton);
            Assertion.AssertNotNull(nextMedicineButton);
            medicineQualitySelection.AddObserver(OnMedicineQualitySelectionChanged);
            updateClinicMedicineInfoMatcher = UpdateClinicMedicineDisplay;
            GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
            GameSignals.OPEN_CLINIC_DETAILS.AddListener(OnOpen);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
            GameSignals.OPEN_CLINIC_DETAILS.RemoveListener(OnOpen);
        }

        private static void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_CLINIC_DETAILS.Dispatch();
        }

        private void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            // Created on the first open; the Action<Zone> field type makes the method group bind
            // to the zone overload.
            if (onOpenMatcher is null)
            {
                onOpenMatcher = OnOpen;
            }
            selectedZone.Match(onOpenMatcher);
            // The lock check runs on every open, even without a zone, so the buttons and disabled
            // backgrounds match the current research state.
            bool medicineOptionsLocked = ResearchUtils.IsLocked("MedicineOptions");
            if (medicineOptionsLocked)
            {
                ShowDisabledBackgrounds();
                previousMedicineButton.interactable = false;
                nextMedicineButton.interactable = false;
            }
            else
            {
                HideDisabledBackgrounds();
                previousMedicineButton.interactable = true;
                nextMedicineButton.interactable = true;
            }
        }

        private void ShowDisabledBackgrounds()
        {
            for (int i = 0; i < disabledBackgrounds.Length; i++)
            {
                disabledBackgrounds[i].gameObject.Activate();
            }
        }

        private void HideDisabledBackgrounds()
        {
            for (int i = 0; i < disabledBackgrounds.Length; i++)
            {
                disabledBackgrounds[i].gameObject.Deactivate();
            }
        }

        private void OnOpen(Zone zone)
        {
            // Every clinic zone is expected to carry ClinicMedicine, and the assertion flags one
            // that does not.
            selectedZoneClinicMedicine = zone.GetComponentAsOption<ClinicMedicine>();
            Assertion.Assert(selectedZoneClinicMedicine.IsSome);
            selectedZoneClinicMedicine.Match(updateClinicMedicineInfoMatcher);
            nameField.text = zone.Name;
            requiredObjectsDisplay.Open(zone);
            int dailyUsage = GameQueries.GET_CLINIC_DAILY_USAGE.Execute(zone.Id);
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            // Shows usage per day, e.g. 4 uses with "Day" translated as "Day" gives "4/day".
            dailyUsageLabel.text = dailyUsage + "/" + day;
            // The sick count covers the whole school rather than this clinic, since the query
            // takes no zone.
            int sickCount = GameQueries.GET_TOTAL_SICK_COUNT.Execute();
            sickStudentsLabel.text = sickCount.ToString();
        }

        private void UpdateClinicMedicineDisplay(ClinicMedicine clinicMedicine)
        {
            // Maps the stored id back to a quality and moves the selection sequence onto it.
            MedicineQuality medicineQuality =
                MedicineQuality.Convert(clinicMedicine.MedicineQualityId);
            medicineQualitySelection.Select(medicineQuality);
        }

        private void OnMedicineQualitySelectionChanged(int index)
        {
            MedicineQuality medicineQuality = medicineQualitySelection.Current;
            string medicineQualityText = LocalizationCenter.GetTranslation(medicineQuality.termId);
            medicineQualitySelectionLabel.text = medicineQualityText;
            // The cost fills parameter 0 of the CostPerUse format; the recovery effect is shown
            // with an explicit sign.
            costPerUseText.SetParameter(0, medicineQuality.cost.ToString());
            costPerUseLabel.text = costPerUseText.ToString();
            recoveryEffectValueLabel.text = TextUtils.AsSignedText(medicineQuality.recoveryEffect);
            bool medicineOptionsLocked = ResearchUtils.IsLocked("MedicineOptions");
            // While the research is locked, the tooltip explains how to unlock options instead of
            // describing the selected quality.
            if (medicineOptionsLocked)
            {
                string label = LocalizationCenter.GetTranslation("Research/MedicineOptions");
                string value = LocalizationCenter.GetTranslation("UnlockByMedicineOptions");
                tooltipDispatcher.InitWithTranslation(label, value);
            }
            else
            {
                string tooltipText = LocalizationCenter.GetTranslation(medicineQuality.tooltipTermId);
                tooltipDispatcher.InitWithTranslation(medicineQualityText, tooltipText);
            }
        }

        public string ZoneName
        {
            set
            {
                // The new name is carried by a matcher struct to the zone chosen at open.
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }

        public void NextMedicineQuality()
        {
            // The selection moves first, so the id written to the clinic is the newly current
            // quality.
            medicineQualitySelection.MoveToNext();
            selectedZoneClinicMedicine.Match(new SetMedicineQuality(medicineQualitySelection.Current.id));
        }

        public void PreviousMedicineQuality()
        {
            medicineQualitySelection.MoveToPrevious();
            selectedZoneClinicMedicine.Match(new SetMedicineQuality(medicineQualitySelection.Current.id));
        }

        /// <summary>
        /// Matcher that writes a quality id into a ClinicMedicine when one is present and does
        /// nothing otherwise.
        /// </summary>
        private readonly struct SetMedicineQuality : IOptionMatcher<ClinicMedicine>
        {
            private readonly int medicineQualityId;

            public SetMedicineQuality(int medicineQualityId)
            {
                this.medicineQualityId = medicineQualityId;
            }

            public void OnSome(ClinicMedicine clinicMedicine)
            {
                clinicMedicine.MedicineQualityId = medicineQualityId;
            }

            public void OnNone()
            {
            }
        }
    }
}
