using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Loads a language file over the current terms when asked (PARSE_LANGUAGE_XML), and tells
    /// whether the last one loaded and which of its terms have a broken format; the panels relabel
    /// on LANGUAGE_CHANGED. A file that cannot be read leaves the loading failed and throws back to
    /// whoever asked.
    /// </summary>
    public class TranslationLoader : MonoBehaviour
    {
        private List<string> termsWithErrors = new List<string>();
        private bool loadingSuccessful = true;

        private void Awake()
        {
            CommonLocalizationSignals.PARSE_LANGUAGE_XML.AddListener(Parse);
            GameQueries.GET_TERMS_WITH_ERRORS_FROM_TRANSLATION_FILE.RegisterProvider(_ => termsWithErrors);
            GameQueries.IS_TRANSLATION_LOADING_SUCCESSFUL.RegisterProvider(_ => loadingSuccessful);
        }

        private void OnDestroy()
        {
            CommonLocalizationSignals.PARSE_LANGUAGE_XML.RemoveListener(Parse);
        }

        private void Parse(ISignalParameters parameters)
        {
            loadingSuccessful = false;
            termsWithErrors.Clear();
            termsWithErrors = LocalizationCenter.Load((string)parameters.GetParameter("XmlPath"));
            loadingSuccessful = true;
            GameSignals.LANGUAGE_CHANGED.Dispatch();
        }
    }
}
