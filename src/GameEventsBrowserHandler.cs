/*
 * Lists every event in a scrollable browser and filters it by search text. Rows are requested from
 * a pool over several frames, one per frame, then sorted by header and reordered in the hierarchy
 * to match. Setting SearchText shows only rows whose header or description contains the text,
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using MEC;
using Common.Xml;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameEventsBrowserHandler : MonoBehaviour
    {
        [SerializeField]
        private PrefabManager pool = null;

        [SerializeField]
        private Transform scrollViewRoot = null;

        private readonly List<EventToTestRow> rows = new List<EventToTestRow>(100);

        private void Awake()
        {
            Assertion.AssertNotNull(this.pool);
            Assertion.AssertNotNull(this.scrollViewRoot);
        }

        /// <summary>
        /// Row building runs as a coroutine so a large event pool is spread over frames.
        /// </summary>
        private void Start()
        {
            Timing.RunCoroutine(this.PrepareRows());
        }

        private IEnumerator<float> PrepareRows()
        {
            GameEvent.EventsPool eventsPool = GameEventsHandler.GET_EVENTS_POOL.Execute();
            for (int i = 0; i < eventsPool.Count; i++)
            {
                this.PrepareRow(eventsPool.GetAt(i));
                // Yielding after each row builds one row per frame.
                yield return 0.0f;
            }

            // Sorting only reorders the list, so each row is then moved to the end of its parent
            // in sorted order to make the view match.
            this.rows.Sort(AscendingHeaderComparator);

            for (int i = 0; i < this.rows.Count; i++)
            {
                this.rows[i].transform.SetAsLastSibling();
            }

            yield break;
        }

        private static int AscendingHeaderComparator(EventToTestRow a, EventToTestRow b)
        {
            // Ordinal comparison, so ordering follows character codes rather than culture rules,
            // e.g. "B" sorts before "a".
            return String.CompareOrdinal(a.Header, b.Header);
        }

        private void PrepareRow(GameEvent.EventData eventData)
        {
            GameObject row = this.pool.Request("EventToTestRow");
            row.transform.SetParent(this.scrollViewRoot);
            row.transform.localScale = VectorUtils.ONE;

            EventToTestRow rowHandler = row.GetRequiredComponent<EventToTestRow>();
            rowHandler.Init(eventData);
            this.rows.Add(rowHandler);
        }

        public string SearchText
        {
            set
            {
                // Trims and lowercases the text, and a null value stays null. Null or empty text
                // shows every row.
                this.Filter(value?.Trim().ToLower());
            }
        }

        private void Filter(string filterText)
        {
            if (string.IsNullOrEmpty(filterText))
            {
                this.ShowAll();
                return;
            }

            // Filtering touches only rows built so far, so a search made while rows are still
            // loading skips the rest.
            for (int i = 0; i < this.rows.Count; i++)
            {
                bool match = HasMatch(this.rows[i], filterText);
                this.rows[i].gameObject.SetActive(match);
            }
        }

        private static bool HasMatch(EventToTestRow row, string filterText)
        {
            // Both sides are lowercased, so matching ignores case. Rows with empty header and
            // description never match a non-empty filter.
            return (!String.IsNullOrEmpty(row.Header) && row.Header.ToLower().Contains(filterText)) ||
                   (!String.IsNullOrEmpty(row.Description) && row.Description.ToLower().Contains(filterText));
        }

        private void ShowAll()
        {
            for (int i = 0; i < this.rows.Count; i++)
            {
                this.rows[i].gameObject.Activate();
            }
        }
    }
}
