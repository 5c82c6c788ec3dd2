/*
 * Runs the clinic report. Through the ReportHandler base it fills ClinicReportGridRow rows for
 * clinic zones, sorts them by any of seven columns, and totals cabinets, beds and daily usage in
 * the footer. Awake wires the open signal and the nurse hire and fire signals. It also registers
 * the clinic daily-usage query, which can be called even before the report has been opened,
 * because the query fills the rows itself when a zone has none yet.
 */
using System;
using Common;
using Text = UnityEngine.UI.Text;
using UnityEngine;

namespace Game {
	public class ClinicReportHandler : ReportHandler<ClinicReportGridRow> {
		[SerializeField]
		private Text totalCabinet;
		
		[SerializeField]
		private Text totalClinicBed;
		
		/// <summary>
		/// Each comparator sorts ascending by one row value. Names use ordinal comparison, so the
		/// order does not depend on culture.
		/// </summary>
		private static int SortByName(ClinicReportGridRow a, ClinicReportGridRow b) => string.Compare(a.ZoneName, b.ZoneName, StringComparison.Ordinal);
		private static int SortByCabinet(ClinicReportGridRow a, ClinicReportGridRow b) => a.Cabinet - b.Cabinet;
		private static int SortByBed(ClinicReportGridRow a, ClinicReportGridRow b) => a.Bed - b.Bed;
		private static int SortByDailyUsage(ClinicReportGridRow a, ClinicReportGridRow b) => a.DailyUsage - b.DailyUsage;
		private static int SortByMedicineQuality(ClinicReportGridRow a, ClinicReportGridRow b) => string.CompareOrdinal(a.MedicineQualityName, b.MedicineQualityName);
		private static int SortByCostPerUse(ClinicReportGridRow a, ClinicReportGridRow b) => a.CostPerUse - b.CostPerUse;
		private static int SortByRecoveryEffect(ClinicReportGridRow a, ClinicReportGridRow b) => a.RecoveryEffect - b.RecoveryEffect;

		protected override void Awake() {
			base.Awake();
			
			AddSignalListener(GameSignals.OPEN_CLINIC_REPORT, OnOpen);

			AddSignalListener(GameSignals.HIRE_NURSE, UpdateSalaryCost);
			AddSignalListener(GameSignals.FIRE_NURSE, UpdateSalaryCost);

			StaffType = StaffType.NURSE;
			ZoneType = ZoneType.CLINIC;
			PrefabName = "ClinicReportGridRow";
			
			// The position in this array selects the comparator for a column, so the order of the
			// entries matters.
			SortData = new[] {
				new GridColumnSortData<ClinicReportGridRow>(SortByName),
				new GridColumnSortData<ClinicReportGridRow>(SortByCabinet),
				new GridColumnSortData<ClinicReportGridRow>(SortByBed),
				new GridColumnSortData<ClinicReportGridRow>(SortByDailyUsage),
				new GridColumnSortData<ClinicReportGridRow>(SortByMedicineQuality),
				new GridColumnSortData<ClinicReportGridRow>(SortByCostPerUse),
				new GridColumnSortData<ClinicReportGridRow>(SortByRecoveryEffect),
			};
			
			// Resolves the clinic zone from its id, makes sure it has a row, refreshes that row
			// with today's total days and returns the row's DailyUsage.
			GameQueries.GET_CLINIC_DAILY_USAGE.RegisterProvider(zoneId => {
				var zone = ZoneUtils.GetZoneWithId(ZoneType.Id, zoneId);

				if (RowMap.Count == 0 || !RowMap.ContainsKey(zone)) {
					// if ClinicReportHandler was not previously active, or the clinic was made since it was
					// last filled, there may be uninitialized zone when sim day end, so we need to update first
					OnOpen(null);
				}
				
				var row = RowMap[zone];
				row.UpdateDisplay(GameQueries.GET_TOTAL_DAYS.Execute());
				return row.DailyUsage;
			});
		}

		protected override void UpdateFooter() {
			// These locals shadow the label fields, which is why the assignments below use the
			// this. prefix. The totalDailyUsage label comes from the base handler.
			var totalCabinet = 0;
			var totalClinicBed = 0;
			var totalDailyUsage = 0;
			for (var i = 0; i < RowList.Count; i++) {
				totalCabinet += RowList[i].Cabinet;
				totalClinicBed += RowList[i].Bed;
				totalDailyUsage += RowList[i].DailyUsage;
			}
			
			this.totalCabinet.text = totalCabinet.ToString();
			this.totalClinicBed.text = totalClinicBed.ToString();
			this.totalDailyUsage.text = totalDailyUsage.ToString();
		}
	}
}
