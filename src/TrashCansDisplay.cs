/*
 * Keeps one pooled TrashCanItem row per trash can and refreshes their bars. Instance-added and
 * instance-removed signals create or recycle rows and ignore instances that are not trash cans, so
 * the map follows the cans in play. Opening the sanitation report refreshes all rows at once and
 * restarts the timer. After that, Update refreshes them every three seconds, but only while the
 * main panel is active, so the countdown pauses while it is hidden.
 */
using Common;
using Common.Signal;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class TrashCansDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private PrefabManager pool;
        [SerializeField] private GameObject mainPanel;
        [SerializeField] private RectTransform trashCanContentRoot;

        private const string TRASH_CAN_ITEM_PREFAB = "TrashCanItem";

        /// <summary>
        /// Maps each can to the row showing it; entries change only through the instance signals.
        /// </summary>
        private readonly Dictionary<TrashCan, TrashCanItem> trashCanItemMap = new Dictionary<TrashCan, TrashCanItem>();

        private CountdownTimer updateDisplayTimer;
        private const float UPDATE_DISPLAY_INTERVAL = 3f;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(mainPanel);
            Assertion.AssertNotNull(trashCanContentRoot);

            AddSignalListener(GameSignals.OPEN_SANITATION_REPORT, OnOpen);
            AddSignalListener(GameSignals.INSTANCE_ADDED, OnInstanceAdded);
            AddSignalListener(GameSignals.INSTANCE_REMOVED, OnInstanceRemoved);

            updateDisplayTimer = new CountdownTimer(UPDATE_DISPLAY_INTERVAL, "WorldTimeline");
        }

        private void Update()
        {
            if (!mainPanel.activeSelf)
            {
                return;
            }

            // Advanced only while the panel is shown, so hidden time never counts toward the
            // interval.
            updateDisplayTimer.Update();

            if (updateDisplayTimer.HasElapsed())
            {
                UpdateTrashCanItemsValues();
                updateDisplayTimer.Reset();
            }
        }

        private void OnInstanceRemoved(ISignalParameters parameters)
        {
            // The as-cast yields null for any other instance type, so those removals are skipped.
            TrashCan trashCan = parameters.GetParameter("Instance") as TrashCan;

            if (trashCan == null)
            {
                return;
            }

            // Assumes the can was added through OnInstanceAdded; the indexer throws
            // KeyNotFoundException for a can with no row.
            trashCanItemMap[trashCan].Recycle();
            trashCanItemMap.Remove(trashCan);
        }

        private void OnInstanceAdded(ISignalParameters parameters)
        {
            TrashCan newTrashCan = parameters.GetParameter("Instance") as TrashCan;

            if (newTrashCan == null)
            {
                return;
            }

            GameObject newTrashCanItemInstance = pool.Request(TRASH_CAN_ITEM_PREFAB);
            newTrashCanItemInstance.transform.SetParent(trashCanContentRoot);
            // Scale is reset after reparenting because SetParent keeps world scale by default,
            // which can leave a pooled row scaled by its new parent.
            newTrashCanItemInstance.transform.localScale = VectorUtils.ONE;

            TrashCanItem trashDumpsterItem = newTrashCanItemInstance.GetComponent<TrashCanItem>();
            trashDumpsterItem.Init(newTrashCan);

            // Indexer assignment, so adding the same can twice replaces the stored row instead of
            // throwing.
            trashCanItemMap[newTrashCan] = trashDumpsterItem;
        }

        private void OnOpen(ISignalParameters parameters)
        {
            UpdateTrashCanItemsValues();
            // Reset after the immediate refresh so the next periodic refresh comes a full interval
            // later.
            updateDisplayTimer.Reset();
        }

        private void UpdateTrashCanItemsValues()
        {
            foreach (KeyValuePair<TrashCan, TrashCanItem> trashCanItemPair in trashCanItemMap)
            {
                trashCanItemPair.Value.UpdateDisplay();
            }
        }
    }

}
