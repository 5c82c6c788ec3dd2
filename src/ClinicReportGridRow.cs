/*
 * Displays one clinic zone as a row of the clinic report: bed and cabinet counts, daily usage, and
 * the zone's chosen medicine quality with its cost per use, recovery effect and tooltip. Init
 * binds the row to the zone's ClinicMedicine component, which holds the chosen quality id.
 * UpdateDisplay reads that id into the local selection sequence, and the arrow methods step the
 * sequence and write the new id back. Labels and tooltip are filled in OnMedicineSelectionChanged,
 * the observer added in Awake. The MedicineOptions research lock both greys out the selector and
 * replaces the tooltip with an unlock hint.
 */
using System.Text;
using Common;
using Common.Signal;
using Text = UnityEngine.UI.Text;
using UnityEngine;
using UnityEngine.UI;
using Game.Localization;

namespace Game {
	public class ClinicReportGridRow : ReportGridRow {
		[SerializeField]
		private Text cabinetText;
		
		[SerializeField]
		private Text bedText;
		
		[SerializeField]
		private Text medicineQualityLabel;

		[SerializeField]
		private Text costPerUseLabel;

		[SerializeField]
		private Text recoveryEffectLabel;

		[SerializeField]
		private PointerFollowingTooltipDispatcher tooltipDispatcher;

		[SerializeField]
		private Image disabledBackground;

		[SerializeField]
		private Button previousMedicineButton;

		[SerializeField]
		private Button nextMedicineButton;

		/// <summary>
		/// Cycles through MedicineQuality.ALL. Its Current entry drives the three medicine labels
		/// and the CostPerUse and RecoveryEffect properties.
		/// </summary>
		private readonly SelectionSequence<MedicineQuality> medicineSelection = new SelectionSequence<MedicineQuality>( MedicineQuality.ALL );

		/// <summary>
		/// Has one format parameter, which is filled with the quality's cost before each read.
		/// </summary>
		private readonly LocalizedFormattedText costPerUseText = new LocalizedFormattedText( "CostPerUse", 1 );

		private ClinicMedicine clinicMedicine;

		/// <summary>
		/// Caches the translated quality name so it can be reused as the tooltip title and exposed
		/// for sorting by name.
		/// </summary>
		private string medicineQualityName;

		public int Cabinet { get; private set; }
		public int Bed { get; private set; }
		
		[Log(Categories = new[] { LogCategory.ASSERTION })]
		protected override void Awake() {
			base.Awake();
			
			Assertion.AssertNotNull(cabinetText);
			Assertion.AssertNotNull(bedText);
			Assertion.AssertNotNull(medicineQualityLabel);
			Assertion.AssertNotNull(costPerUseLabel);
			Assertion.AssertNotNull(recoveryEffectLabel);
			Assertion.AssertNotNull(tooltipDispatcher);
			Assertion.AssertNotNull(disabledBackground);
			Assertion.AssertNotNull(previousMedicineButton);
			Assertion.AssertNotNull(nextMedicineButton);

			// Registered here so that selection changes refresh the medicine labels and tooltip.
			medicineSelection.AddObserver(OnMedicineSelectionChanged);
		}

		protected override string[] GetTypeNames() => new[] {"Clinic"};

		public override void Init(Zone zone, int type) {
			base.Init(zone, type);
			// The component must be present on the zone, because UpdateDisplay and both arrow
			// methods read or write its MedicineQualityId.
			clinicMedicine = zone.GetComponent<ClinicMedicine>();
			Assertion.AssertNotNull(clinicMedicine);
		}
		
		public override void UpdateDisplay(int totalDays) {
			base.UpdateDisplay(totalDays);

			// While the research is locked, the overlay covers the selector and both arrows stop
			// responding, so the quality cannot be changed from this row.
			if (ResearchUtils.IsLocked("MedicineOptions")) {
				disabledBackground.gameObject.Activate();
				previousMedicineButton.interactable = false;
				nextMedicineButton.interactable = false;
			} else {
				disabledBackground.gameObject.Deactivate();
				previousMedicineButton.interactable = true;
				nextMedicineButton.interactable = true;
			}

			// The component stays the source of truth, so re-selecting from it on each refresh
			// keeps the row in step with changes made elsewhere.
			var medicineQuality = MedicineQuality.Convert(clinicMedicine.MedicineQualityId);
			medicineSelection.Select(medicineQuality);
		}

		private void OnMedicineSelectionChanged(int index) {
			var medicineQuality = medicineSelection.Current;
			
			medicineQualityName = LocalizationCenter.GetTranslation(medicineQuality.termId);
			medicineQualityLabel.text = medicineQualityName;
			costPerUseText.SetParameter(0, medicineQuality.cost.ToString());
			costPerUseLabel.text = costPerUseText.ToString();
			recoveryEffectLabel.text = medicineQuality.recoveryEffect.AsSignedText();
			
			// The lock is checked again here because this method runs on every selection change,
			// not only from UpdateDisplay.
			if (ResearchUtils.IsLocked("MedicineOptions")) {
				var researchName = LocalizationCenter.GetTranslation("Research/MedicineOptions");
				var tooltip = LocalizationCenter.GetTranslation("UnlockByMedicineOptions");
				
				tooltipDispatcher.InitWithTranslation(researchName, tooltip);
			} else {
				var tooltip = LocalizationCenter.GetTranslation( medicineQuality.tooltipTermId );
				tooltipDispatcher.InitWithTranslation(medicineQualityName, tooltip);
			}
		}

		public void NextMedicineQuality() {
			medicineSelection.MoveToNext();
			// Writing the id back means the next UpdateDisplay selects this same entry instead of
			// reverting it.
			clinicMedicine.MedicineQualityId = medicineSelection.Current.id;
		}

		public void PreviousMedicineQuality() {
			medicineSelection.MoveToPrevious();
			clinicMedicine.MedicineQualityId = medicineSelection.Current.id;
		}
		
		public string MedicineQualityName => medicineQualityName;

		/// <summary>
		/// CostPerUse and RecoveryEffect read the current selection rather than the label text, so
		/// the report's comparators sort on raw numbers.
		/// </summary>
		public int CostPerUse => medicineSelection.Current.cost;
		
		public int RecoveryEffect => medicineSelection.Current.recoveryEffect;

		protected override void UpdateUsage() {
			base.UpdateUsage();
			var clinicBeds = this.Zone.GetObjects("ClinicBed");

			if (clinicBeds != null) {
				// Each count is the number of objects of that kind in the zone, and the list is
				// then passed to ComputeUsage. When no list is returned, the label shows 0.
				this.Bed = clinicBeds.Count;
				bedText.text = this.Bed.ToString();
				ComputeUsage(clinicBeds);
			} else {
				bedText.text =  "0";
			}
			
			var medicineCabinets = this.Zone.GetObjects("MedicineCabinet");

			if (medicineCabinets != null) {
				this.Cabinet = medicineCabinets.Count;
				cabinetText.text =  this.Cabinet.ToString();
				ComputeUsage(medicineCabinets);
			} else {
				cabinetText.text =  "0";
			}
		}
		
		protected override void UpdateZoneDailyUsage() {
			base.UpdateZoneDailyUsage();
			// Daily usage comes from the query that ClinicReportHandler provides, keyed by this
			// zone's id.
			this.DailyUsage =  GameQueries.GET_CLINIC_DAILY_USAGE.Execute(this.Zone.Id);
		}
	}
}
