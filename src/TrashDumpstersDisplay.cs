/*
 * Keeps one pooled TrashDumpsterItem row per trash dumpster and refreshes their bars.
 * Instance-added and instance-removed signals create or recycle rows and skip any instance that is
 * not a dumpster, so the map follows the dumpsters in play. Opening the sanitation report
 * refreshes every row at once and restarts the timer. Update then refreshes them every three
 * seconds, but only while the main panel is active, so the countdown is frozen while the panel is
 * hidden.
 */
using Common;
using Common.Signal;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class TrashDumpstersDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private PrefabManager pool;
        [SerializeField] private GameObject mainPanel;
        [SerializeField] private RectTransform trashDumpsterContentRoot;

        private const string TRASH_DUMPSTER_ITEM_PREFAB = "TrashDumpsterItem";

        /// <summary>
        /// Maps each dumpster to the row showing it; entries change only through the instance
        /// signals.
        /// </summary>
        private Dictionary<TrashDumpster, TrashDumpsterItem> trashDumpsterItemMap = 
            new Dictionary<TrashDumpster, TrashDumpsterItem>();

        private CountdownTimer updateDisplayTimer;
        private const float UPDATE_DISPLAY_INTERVAL = 3f;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(mainPanel);
            Assertion.AssertNotNull(trashDumpsterContentRoot);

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
                UpdateTrashDumpsterItemsValues();
                // Reset after each refresh so the next one is a full interval later, e.g. at 3 s,
                // 6 s and 9 s of active panel time.
                updateDisplayTimer.Reset();
            }
        }

        private void OnInstanceRemoved(ISignalParameters parameters)
        {
            // The as-cast yields null for any other instance type, so those removals are skipped.
            TrashDumpster trashDumpster = parameters.GetParameter("Instance") as TrashDumpster;

            if (trashDumpster == null)
            {
                return;
            }

            // Assumes the dumpster was added through OnInstanceAdded; the indexer throws
            // KeyNotFoundException for a dumpster with no row.
            trashDumpsterItemMap[trashDumpster].Recycle();
            trashDumpsterItemMap.Remove(trashDumpster);
        }

        private void OnInstanceAdded(ISignalParameters parameters)
        {
            TrashDumpster newTrashDumpster = parameters.GetParameter("Instance") as TrashDumpster;

            if (newTrashDumpster == null)
            {
                return;
            }

            GameObject newTrashDumpsterItemInstance = pool.Request(TRASH_DUMPSTER_ITEM_PREFAB);
            newTrashDumpsterItemInstance.transform.SetParent(trashDumpsterContentRoot);
            // Scale is reset after reparenting because SetParent keeps world scale by default,
            // which can leave a pooled row scaled by its new parent.
            newTrashDumpsterItemInstance.transform.localScale = VectorUtils.ONE;

            TrashDumpsterItem trashDumpsterItem = newTrashDumpsterItemInstance.GetComponent<TrashDumpsterItem>();
            trashDumpsterItem.Init(newTrashDumpster);

            // Indexer assignment, so adding the same dumpster twice replaces the stored row
            // instead of throwing.
            trashDumpsterItemMap[newTrashDumpster] = trashDumpsterItem;
        }

        private void OnOpen(ISignalParameters parameters)
        {
            UpdateTrashDumpsterItemsValues();
            // Reset after the immediate refresh so the periodic refresh does not fire again right
            // away.
            updateDisplayTimer.Reset();
        }

        private void UpdateTrashDumpsterItemsValues()
        {
            foreach (var trashDumpsterItemPair in trashDumpsterItemMap)
            {
                trashDumpsterItemPair.Value.UpdateDisplay();
            }
        }
    }

}
