/*
 * Opens a Steam Workshop browser filtered to language-mod tags when the open signal arrives. It
 * also shows or hides a localization prompt panel according to a flag kept in PlayerPrefs. Awake
 * registers both signal listeners and seeds the flag to 1 if it was never stored, so the first
 * open shows the prompt. SetShowLocalizationKey writes the flag, while the close signal only hides
 * the panel and leaves the flag unchanged.
 */
namespace Game {
    using System.Collections.Generic;
    using Common;
    using Common.Signal;
    using LapinerTools.Steam.UI;
    using UnityEngine;

    public class LanguageModsBrowserPanel : SignalHandlerAcademiaComponent {
        /// <summary>
        /// Holds both tag constants from ModData, so the browse list matches items carrying either
        /// value; the same pair decides ModData.IsLanguage.
        /// </summary>
        private static readonly List<string> TAGS = new List<string>() {ModData.LANGUAGE, ModData.LANGUAGE_ALT};

        [SerializeField] private SteamWorkshopUIBrowse steamWorkshopBrowse;
        [SerializeField] private GameObject localizationPromptPanel;

        private const string SHOW_LOCALIZATION_PROMPT_KEY = "VelbeNix.Academia.ShowLocalizationPrompt";

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull(steamWorkshopBrowse);
            Assertion.AssertNotNull(localizationPromptPanel);

            AddSignalListener(GameSignals.OPEN_LANGUAGE_MODS_BROWSER, OnOpen);
            AddSignalListener(GameSignals.CLOSE_LOCALIZATION_PROMPT, CloseLocalizationPanel);
            // Seeding happens only when the key is missing, so a choice the player already saved
            // is kept across restarts.
            if (!PlayerPrefs.HasKey(SHOW_LOCALIZATION_PROMPT_KEY)) {
                PlayerPrefs.SetInt(SHOW_LOCALIZATION_PROMPT_KEY, 1);
            }
        }

        private void CloseLocalizationPanel(ISignalParameters parameters) {
            localizationPromptPanel.SetActive(false);
        }

        private void OnOpen(ISignalParameters parameters) {
            steamWorkshopBrowse.SetTags(TAGS);
            steamWorkshopBrowse.ReloadItems();
            // The panel is shown while the stored flag is 1, the seeded default, until the player
            // turns it off.
            localizationPromptPanel.SetActive(PlayerPrefs.GetInt(SHOW_LOCALIZATION_PROMPT_KEY) == 1);
        }

        public void OpenLocalizationPage() {
            Application.OpenURL("http://203.0.113.10/index.php/How_to_make_a_language_mod%3F");
        }

        /// <summary>
        /// Stores true as 1 and false as 0, and calls Save at once so the value is written to disk
        /// rather than waiting for a later save.
        /// </summary>
        public void SetShowLocalizationKey(bool state) {
            PlayerPrefs.SetInt(SHOW_LOCALIZATION_PROMPT_KEY, System.Convert.ToInt32(state));
            PlayerPrefs.Save();
        }
    }
}
