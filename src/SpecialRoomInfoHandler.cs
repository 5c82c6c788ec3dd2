/*
 * Shows a special room's learning bonus and daily upkeep, and refreshes both whenever the signal
 * named by updateSignal fires. Awake checks the serialized ids, converts the yearly upkeep game
 * variable into a per-day amount once, and subscribes. OnDestroy removes the same handler.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SpecialRoomInfoHandler : MonoBehaviour
    {
        static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");
        static readonly FloatGameVariable SPECIAL_ZONE_LEARNING_MULTIPLIER = new FloatGameVariable("SpecialZoneLearningSpotMultiplier");
        
        [SerializeField]
        string subjectId;

        [SerializeField]
        string upkeepGameVariableId;

        [SerializeField]
        string updateSignal;

        [SerializeField]
        Text learningBonusLabel;

        [SerializeField]
        Text dailyCostLabel;

        int upkeepPerDay;

        readonly FormattedText learningBonusText = new FormattedText("{0} {1}", 2);

        readonly LocalizedFormattedText dailyCostText =
            new LocalizedFormattedText("VariableCostPerDay", 1);

        void Awake()
        {
            Assertion.AssertNotEmpty(subjectId);
            Assertion.AssertNotEmpty(upkeepGameVariableId);
            Assertion.AssertNotEmpty(updateSignal);
            Assertion.AssertNotNull(learningBonusLabel);
            Assertion.AssertNotNull(dailyCostLabel);

            IntGameVariable upkeepPerYear = new IntGameVariable(upkeepGameVariableId);
            // Integer division truncates, so 1000 per year over 365 days gives 2. The value is
            // computed only here, so later changes to either variable are not shown, and a
            // DaysPerYear of 0 throws DivideByZeroException.
            upkeepPerDay = upkeepPerYear.Value / DAYS_PER_YEAR.Value;

            GameSignals.GetSignal(updateSignal).AddListener(UpdateDisplay);
        }

        void OnDestroy()
        {
            GameSignals.GetSignal(updateSignal).RemoveListener(UpdateDisplay);
        }

        public void UpdateDisplay(ISignalParameters parameters)
        {
            learningBonusText.SetParameter(0, LocalizationCenter.GetTranslation(subjectId));
            // Subtracting 1 turns a multiplier such as 1.25 into 0.25, the bonus above the base
            // rate.
            float multiplier = SPECIAL_ZONE_LEARNING_MULTIPLIER.Value - 1f;
            learningBonusText.SetParameter(1, multiplier.ToSignedPercentText());
            learningBonusLabel.text = learningBonusText.ToString();

            dailyCostText.SetParameter(0, upkeepPerDay.AsCommaSeparated());
            dailyCostLabel.text = dailyCostText.ToString();
        }
    }
}
