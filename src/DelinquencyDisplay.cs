/*
 * Fills the delinquency report with a count for each delinquency type and a total against the
 * student population, each time the report opens. It also lets UI buttons jump to the delinquency
 * group view for a given type.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class DelinquencyDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private Text totalDelinquentText;
        [SerializeField] private Text rowdyText;
        [SerializeField] private Text bullyText;
        [SerializeField] private Text truantText;
        [SerializeField] private Text smokerText;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(totalDelinquentText);
            
            AddSignalListener(GameSignals.OPEN_DELINQUENCY_REPORT, OnOpen);
        }

        private void OnOpen(ISignalParameters parameters)
        {
            // ResolveCounts runs first so that the four GetCount calls read current values. The
            // total is their sum over the student count: 3 rowdy, 1 bully, 0 truant and 2 smokers
            // out of 120 students shows "6 / 120".
            DelinquencyManager.Instance.ResolveCounts();

            var rowdyCount = DelinquencyManager.Instance.GetCount(DelinquencyType.ROWDY);
            var bullyCount = DelinquencyManager.Instance.GetCount(DelinquencyType.BULLY);
            var truantCount = DelinquencyManager.Instance.GetCount(DelinquencyType.TRUANT);
            var smokerCount = DelinquencyManager.Instance.GetCount(DelinquencyType.SMOKER);

            rowdyText.text = rowdyCount.ToString();
            bullyText.text = bullyCount.ToString();
            truantText.text = truantCount.ToString();
            smokerText.text = smokerCount.ToString();
            totalDelinquentText.text = $"{rowdyCount + bullyCount + truantCount + smokerCount} / {GameQueries.GET_STUDENT_COUNT.Execute()}";
        }

        public void OpenDelinquencyGroup(int delinquentType)
        {
            // Opens the group view first, then toggles the given type id in it.
            GameSignals.OPEN_DELINQUENCY_GROUP.Dispatch();
            GameSignals.TOGGLE_DELINQUENCY_TYPE_IN_DELINQUENCY_GROUP.Dispatch(delinquentType);
        }
    }
}
