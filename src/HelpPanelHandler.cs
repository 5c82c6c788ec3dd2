/*
 * Builds the hotkey help list once and keeps it in step with the current language. Awake checks
 * the serialized references, creates one row per entry under the content parent and stores each
 * row's display, then subscribes to signals. A language change re-translates every stored row. A
 * request to clear blocking UI becomes a close-help-panel signal.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class HelpPanelHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private RectTransform contentParent;
        [SerializeField]
        private GameObject rowPrefab;
        [SerializeField]
        private HelpHotkeyEntry[] entries;

        /// <summary>
        /// Row displays in the same order as entries; UpdateDisplays walks this list.
        /// </summary>
        private SimpleList<HotkeyRowDisplay> displays = new SimpleList<HotkeyRowDisplay>();

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(contentParent);
            Assertion.AssertNotNull(rowPrefab);
            Assertion.Assert(entries.Length > 0);

            Populate();
            AddSignalListener(GameSignals.CLEAR_BLOCKING_UI, Close);
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, UpdateDisplays);
        }

        private void UpdateDisplays(ISignalParameters parameters)
        {
            for (var i = 0; i < displays.Count; i++)
            {
                displays[i].UpdateText();
            }
        }

        private void Populate()
        {
            for (int i = 0; i < entries.Length; i++)
            {
                var entry = entries[i];
                GameObject newRow = Instantiate(rowPrefab);
                var display = newRow.GetComponent<HotkeyRowDisplay>();
                display.Init(entry);
                displays.Add(display);

                var rectTransform = newRow.GetComponent<RectTransform>();
                // SetParent keeps world scale by default, so the local scale is reset to one
                // afterwards so that the parent's scale does not resize the row.
                rectTransform.SetParent(contentParent);
                rectTransform.localScale = VectorUtils.ONE;
            }
        }


        private void Close(ISignalParameters parameters)
        {
            GameSignals.CLOSE_HELP_PANEL.Dispatch();
        }
    }
}
