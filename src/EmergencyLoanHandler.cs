/*
 * Shows an emergency loan screen and applies the loan when the player continues. The open signal
 * fills a localized message with the loan amount written with comma separators. A new day closes
 * the screen. Continuing resumes play, sets funds to the loan amount plus any daily shortfall,
 * records the achievement trigger and moves to the next day.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class EmergencyLoanHandler : AcademiaComponent {
        [SerializeField]
        private Text text;
        /// <summary>
        /// The message has one parameter slot, which UpdateText fills at index 0.
        /// </summary>
        private readonly LocalizedFormattedText message = new LocalizedFormattedText("EmergencyLoanMessage", 1);
        private static readonly IntGameVariable EMERGENCY_LOAN_VALUE = new IntGameVariable("EmergencyLoanValue");

        private void Awake() {
            Assertion.AssertNotNull(text);
            GameSignals.OPEN_EMERGENCY_LOAN_SCREEN.AddListener(UpdateText);
            GameSignals.DAY_CHANGED.AddListener(OnDayChanged);
        }

        private void OnDestroy() {
            GameSignals.OPEN_EMERGENCY_LOAN_SCREEN.RemoveListener(UpdateText);
            GameSignals.DAY_CHANGED.RemoveListener(OnDayChanged);
        }

        private static void OnDayChanged(ISignalParameters parameters) {
            GameSignals.CLOSE_EMERGENCY_LOAN_SCREEN.Dispatch();
        }

        private void UpdateText(ISignalParameters parameters) {
            message.SetParameter(0, EMERGENCY_LOAN_VALUE.Value.AsCommaSeparated());
            text.text = message.ToString();
        }

        public void DoContinue() {
            GameSignals.PLAY.Dispatch();
            int dailyCashflow = GameQueries.GET_DAILY_CASHFLOW.Execute();
            if (dailyCashflow < 0) {
                // Subtracting a negative cashflow adds its size to the loan, so the next day's
                // loss is already covered: a loan of 10,000 with a cashflow of -1,500 sets funds
                // to 11,500.
                GameSignals.SET_FUNDS.Dispatch(EMERGENCY_LOAN_VALUE.Value - dailyCashflow);
            } else {
                GameSignals.SET_FUNDS.Dispatch(EMERGENCY_LOAN_VALUE.Value);
            }
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("TriggerGameOverLoan"));
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
        }
    }
}
