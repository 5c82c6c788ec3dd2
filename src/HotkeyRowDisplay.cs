/*
 * Shows one hotkey row: the key text as given, and its function translated from a "Hotkeys/" term
 * whenever UpdateText runs.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class HotkeyRowDisplay : AcademiaComponent
    {
        [SerializeField]
        private Text keyLabel = null;
        [SerializeField]
        private Text functionLabel = null;
        [SerializeField]
        private LocalizerUguiText localize = null;

        private HelpHotkeyEntry entry;

        private void Awake()
        {
            Assertion.AssertNotNull(keyLabel);
            Assertion.AssertNotNull(functionLabel);
        }

        public void Init(HelpHotkeyEntry newEntry)
        {
            entry = newEntry;
            keyLabel.text = entry.Key;
            // The localizer gets the same "Hotkeys/" prefixed term that UpdateText uses.
            localize.TermId = "Hotkeys/" + entry.Function;
            UpdateText();
        }

        /// <summary>
        /// Reads the entry stored by Init, so it must not be called before Init.
        /// </summary>
        public void UpdateText()
        {
            functionLabel.text = LocalizationCenter.GetTranslation("Hotkeys/" + entry.Function);
        }
    }
}
