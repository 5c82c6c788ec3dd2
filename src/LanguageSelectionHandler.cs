/*
 * Fills a dropdown with the names in Language.ALL, remembers the chosen index in PlayerPrefs, and
 * loads a language by dispatching a parse signal that carries the path of its XML file. The saved
 * choice is reloaded in Start, and again one frame after each font-style-fix signal, with English
 * skipped in both cases. Apply saves the dropdown value and loads that language at once. A failed
 * load is logged and reported in a modal that names the language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Signal;
using MEC;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LanguageSelectionHandler : MonoBehaviour
    {
        [SerializeField]
        private Dropdown dropdown;

        [SerializeField]
        private string languagesStreamingAssetsFolder = "BaseGame\\Data\\Languages";

        /// <summary>
        /// A message template with one parameter, filled with the language name in ChangeLanguage's
        /// catch block.
        /// </summary>
        private readonly LocalizedFormattedText errorMessage = new LocalizedFormattedText("LoadLanguageError", 1);

        private const string SELECTED_LANGUAGE_KEY = "Academia.LanguageSelection.SelectedValue";

        private void Awake()
        {
            Assertion.AssertNotNull(dropdown);

            // Options are built in the order of ALL, so dropdown index i always stands for
            // Language.ALL[i].
            var options = new List<Dropdown.OptionData>(Language.ALL.Length);
            for (int i = 0; i < Language.ALL.Length; ++i)
            {
                options.Add(new Dropdown.OptionData(Language.ALL[i].name));
            }

            dropdown.options = options;

            if (PlayerPrefs.HasKey(SELECTED_LANGUAGE_KEY))
            {
                // This only restores the dropdown selection. The file itself is loaded later, in
                // Start.
                dropdown.value = PlayerPrefs.GetInt(SELECTED_LANGUAGE_KEY);
            }

            GameSignals.FIX_FONT_STYLES.AddListener(ForceFixFontStyles);
        }

        private void OnDestroy()
        {
            GameSignals.FIX_FONT_STYLES.RemoveListener(ForceFixFontStyles);
        }

        private void ForceFixFontStyles(ISignalParameters parameters)
        {
            Timing.RunCoroutine(DelayedFontStyleFix());
        }

        private IEnumerator<float> DelayedFontStyleFix()
        {
            // Waits one frame, reloads the saved language, and only then dispatches
            // INSTALL_LANGUAGE_MODS.
            yield return Timing.WaitForOneFrame;
            LoadSavedLanguage();
            GameSignals.INSTALL_LANGUAGE_MODS.Dispatch();
        }

        private void Start()
        {
            LoadSavedLanguage();
        }

        private void LoadSavedLanguage()
        {
            if (!PlayerPrefs.HasKey(SELECTED_LANGUAGE_KEY))
            {
                return;
            }

            int savedIndex = PlayerPrefs.GetInt(SELECTED_LANGUAGE_KEY);
            // Only a saved non-English choice triggers a load. A saved English index does nothing
            // here.
            if (Language.ALL[savedIndex] != Language.ENGLISH)
            {
                ChangeLanguage(savedIndex);
            }
        }

        public void Apply()
        {
            // The index is saved before loading, so it stays stored even if ChangeLanguage fails.
            PlayerPrefs.SetInt(SELECTED_LANGUAGE_KEY, dropdown.value);
            ChangeLanguage(dropdown.value);
        }

        private void ChangeLanguage(int languageIndex)
        {
            Language language = Language.ALL[languageIndex];
            try
            {
                // Example: with the default folder and GERMAN, this gives the streaming assets
                // path joined with BaseGame\Data\Languages and AcademiaGerman.xml.
                string xmlPath = Path.Combine(Application.streamingAssetsPath, languagesStreamingAssetsFolder, language.xmlFilename);

                Common.Signal.Signal signal = CommonLocalizationSignals.PARSE_LANGUAGE_XML;
                // The signal object is shared, so any earlier parameters are cleared before
                // XmlPath is added.
                signal.ClearParameters();
                signal.AddParameter("XmlPath", xmlPath);
                signal.Dispatch();

                // This line is reached only if dispatching the parse signal throws nothing, so the
                // selection panel stays open after an error.
                GameSignals.CLOSE_LANGUAGE_SELECTION.Dispatch();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);

                string title = LocalizationCenter.GetTranslation("Language");
                errorMessage.SetParameter(0, language.name);
                MessageModalHandler.OpenModalMessage(title, errorMessage.ToString());
            }
        }
    }
}
