/*
 * Shows per-day counts of health damage for three causes: food quality, low hygiene and bullying
 * injuries. The counts exist only as label text. They are reset to 0 when the day changes or
 * loading starts, and each reported cause increments one by parsing its label and writing it back.
 */
using Common.Signal;
using Text = UnityEngine.UI.Text;
using UnityEngine;

namespace Game {
	public class HealthReportHandler : MonoBehaviour {
		[SerializeField]
		private Text foodQualityCount;
		
		[SerializeField]
		private Text lowHygieneCount;
		
		[SerializeField]
		private Text injuryCount;
		
		private void Awake() {
			GameSignals.DAY_CHANGED.AddListener(OnDayChanged);
			// Reuses the day-change reset so that loading starts with all three counts at zero.
			GameSignals.DESERIALIZATION_STARTED.AddListener(OnDayChanged);
			GameSignals.ADD_HEALTH_DAMAGE_CAUSE_TO_REPORTS.AddListener(ResolveHealthDamageCount);
		}
		
		private void OnDestroy() {
			GameSignals.DAY_CHANGED.RemoveListener(OnDayChanged);
			GameSignals.DESERIALIZATION_STARTED.RemoveListener(OnDayChanged);
			GameSignals.ADD_HEALTH_DAMAGE_CAUSE_TO_REPORTS.RemoveListener(ResolveHealthDamageCount);
		}
		
		private void OnDayChanged(ISignalParameters parameters) {
			foodQualityCount.text = 0.ToString();
			lowHygieneCount.text = 0.ToString();
			injuryCount.text = 0.ToString();
		}

		/// <summary>
		/// Cause ids other than these three are ignored. For example, a food label showing 2
		/// becomes 3 when a FOOD cause arrives.
		/// </summary>
		private void ResolveHealthDamageCount(int causeId) {
			if (causeId == HealthDamageCause.FOOD.IntId) {
				foodQualityCount.text = (int.Parse(foodQualityCount.text) + 1).ToString();
			} else if (causeId == HealthDamageCause.HYGIENE.IntId) {
				lowHygieneCount.text = (int.Parse(lowHygieneCount.text) + 1).ToString();
			} else if (causeId == HealthDamageCause.BULLYING.IntId) {
				injuryCount.text = (int.Parse(injuryCount.text) + 1).ToString();
			}	
		}
	}
}
