/*
 * Fills the sanitation report's text fields with counts of dirt, pee, feces, litter, trash bags,
 * cigarette butts, food waste and unpaved ground, each read from its own game query. The
 * report-open signal refreshes every field at once and restarts the timer. After that, while the
 * main panel is active, Update advances the timer and refreshes every three seconds. While the
 * panel is inactive the timer is not advanced, so no queries run and the countdown pauses.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class DirtDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private PrefabManager pool;
        [SerializeField] private GameObject mainPanel;
        [SerializeField] private Text dirtCount;
        [SerializeField] private Text peeCount;
        [SerializeField] private Text fecesCount;
        [SerializeField] private Text litterCount;
        [SerializeField] private Text trashBagCount;
        [SerializeField] private Text cigaretteButtCount;
        [SerializeField] private Text foodWasteCount;
        [SerializeField] private Text unpavedGroundCount;

        private CountdownTimer updateDisplayTimer;
        private const float UPDATE_DISPLAY_INTERVAL = 3f;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(mainPanel);
            Assertion.AssertNotNull(dirtCount);
            Assertion.AssertNotNull(peeCount);
            Assertion.AssertNotNull(fecesCount);
            Assertion.AssertNotNull(litterCount);
            Assertion.AssertNotNull(trashBagCount);
            Assertion.AssertNotNull(cigaretteButtCount);
            Assertion.AssertNotNull(foodWasteCount);
            Assertion.AssertNotNull(unpavedGroundCount);

            AddSignalListener(GameSignals.OPEN_SANITATION_REPORT, OnOpen);

            // Built in Awake so it exists before Update or OnOpen can reach it.
            updateDisplayTimer = new CountdownTimer(UPDATE_DISPLAY_INTERVAL, "WorldTimeline");
        }

        private void Update()
        {
            if (!mainPanel.activeSelf)
            {
                return;
            }

            // Advanced only after the active check, so hidden time never counts toward the
            // interval.
            updateDisplayTimer.Update();

            if (!updateDisplayTimer.HasElapsed())
            {
                return;
            }

            UpdateDirtTexts();
            // Reset after each refresh so the next one comes a full interval later, e.g. at 3 s, 6
            // s and 9 s of active panel time.
            updateDisplayTimer.Reset();
        }

        private void OnOpen(ISignalParameters parameters)
        {
            UpdateDirtTexts();
            // Resetting here keeps the periodic refresh from firing again right after the open
            // refresh.
            updateDisplayTimer.Reset();
        }

        private void UpdateDirtTexts()
        {
            dirtCount.text = GameQueries.GET_DIRT_COUNT.Execute().ToString();
            peeCount.text = GameQueries.GET_PEE_COUNT.Execute().ToString();
            fecesCount.text = GameQueries.GET_FECES_COUNT.Execute().ToString();
            litterCount.text = GameQueries.GET_LITTER_COUNT.Execute().ToString();
            trashBagCount.text = GameQueries.GET_TRASH_BAG_COUNT.Execute().ToString();
            cigaretteButtCount.text = GameQueries.GET_CIGARETTE_BUTT_COUNT.Execute().ToString();
            foodWasteCount.text = GameQueries.GET_FOOD_WASTE_COUNT.Execute().ToString();
            // Unpaved ground alone is formatted through TextUtils.AsCommaSeparated; the other
            // fields use plain ToString.
            unpavedGroundCount.text = TextUtils.AsCommaSeparated(GameQueries.GET_UNPAVED_GROUND_COUNT.Execute());
        }
    }
}
