/*
 * Keeps one pooled CounselSessionItem per managed counselor and refreshes each row's student
 * state. Managed-character signals add rows to displayMap or recycle them from it, and displayMap
 * is the only record of which counselor owns which row. Opening the delinquency report refreshes
 * the rows at once. After that, Update refreshes them every three seconds, but only while
 * mainPanel is active. Each refresh recounts studentInSession, which UpdateCount subtracts from
 * the size of the counseling group.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CounselorSessionDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private PrefabManager pool;
        [SerializeField] private string prefabName = "CounselSessionItem";
        [SerializeField] private RectTransform contentRoot;
        [SerializeField] private GameObject mainPanel;
        [SerializeField] private Text countText;
        [SerializeField] private Text counselingStudentCountText;
        private readonly Dictionary<Counselor, CounselSessionItem> displayMap = new();
        private int studentInSession;

        /// <summary>
        /// Seconds between refreshes; Awake builds the timer with this interval and the
        /// "WorldTimeline" name.
        /// </summary>
        private const float UPDATE_DISPLAY_INTERVAL = 3f;
        private CountdownTimer updateDisplayTimer;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(contentRoot);
            Assertion.AssertNotEmpty(prefabName);
            Assertion.AssertNotNull(countText);
            Assertion.AssertNotNull(counselingStudentCountText);

            updateDisplayTimer = new CountdownTimer(UPDATE_DISPLAY_INTERVAL, "WorldTimeline");
            AddSignalListener(GameSignals.MANAGED_CHARACTER_ADDED, AddDisplay);
            AddSignalListener(GameSignals.MANAGED_CHARACTER_REMOVED, RemoveDisplay);
            AddSignalListener(GameSignals.OPEN_DELINQUENCY_REPORT, OnOpen);
        }

        private void Update()
        {
            if (!mainPanel.activeSelf)
                return;

            updateDisplayTimer.Update();
            if (updateDisplayTimer.HasElapsed())
            {
                UpdateSessionDisplay();
                updateDisplayTimer.Reset();
            }
        }

        /// <summary>
        /// Refreshes immediately and then restarts the timer, so the next periodic refresh comes a
        /// full interval after opening, not partway through the old countdown.
        /// </summary>
        private void OnOpen(ISignalParameters parameters)
        {
            UpdateSessionDisplay();
            updateDisplayTimer.Reset();
        }

        /// <summary>
        /// Each row's state is picked in order. A non-negative PatientStudentId means a session,
        /// which is shown and counted. Otherwise a counselor without an office zone gets the
        /// no-office text, and any other counselor gets the no-session text.
        /// </summary>
        private void UpdateSessionDisplay()
        {
            studentInSession = 0;
            foreach (var entry in displayMap)
            {
                var counselor = entry.Key;
                var item = entry.Value;
                if (counselor.PatientStudentId >= 0)
                {
                    item.UpdateStudentDisplay(counselor.PatientStudentId);
                    studentInSession++;
                }
                else if (!counselor.HasOfficeZone)
                {
                    item.UpdateStudentDisplayNoOffice();
                }
                else
                {
                    item.ClearStudentDisplay();
                }
            }

            UpdateCount();
        }

        private void AddDisplay(ISignalParameters parameters)
        {
            // Managed characters without a Counselor component are ignored.
            var counselor = (parameters.GetParameter("ManagedCharacter") as GameObject)!.GetComponent<Counselor>();
            if (counselor == null)
                return;

            var go = pool.Request(prefabName);
            // The pooled object is reparented under contentRoot and its local scale set to one
            // before Init binds the counselor.
            go.transform.SetParent(contentRoot);
            go.transform.localScale = VectorUtils.ONE;
            var item = go.GetComponent<CounselSessionItem>();
            item.Init(counselor);
            displayMap[counselor] = item;
            UpdateCount();
        }

        private void RemoveDisplay(ISignalParameters parameters)
        {
            var counselor = (parameters.GetParameter("ManagedCharacter") as GameObject)!.GetComponent<Counselor>();
            if (counselor == null)
                return;

            // Recycle runs only when Find yields an item, but the map entry is removed either way.
            var item = displayMap.Find(counselor);
            if (item != null)
            {
                item.Recycle();
            }

            displayMap.Remove(counselor);
            UpdateCount();
        }

        private void UpdateCount()
        {
            countText.text = displayMap.Count.ToString();
            // studentInSession is recalculated only by UpdateSessionDisplay, so calls from add and
            // remove reuse its last value. For example, 5 students in the counseling group with 2
            // in session shows 3.
            counselingStudentCountText.text = $"{GameQueries.GET_DELINQUENTS_GROUP_COUNT.Execute(DelinquencyGroupType.COUNSELING.Id) - studentInSession}";
        }

        /// <summary>
        /// Shows only the row whose counselor Id matches, and hides the background of every row.
        /// </summary>
        public void Filter(int counselorId)
        {
            foreach (var entry in displayMap)
            {
                entry.Value.gameObject.SetActive(entry.Key.Id == counselorId);
                entry.Value.ShowBackground(false);
            }
        }
    }
}
