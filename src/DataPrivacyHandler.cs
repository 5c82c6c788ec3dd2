/*
 * Opens the privacy page URL that Unity Analytics' DataPrivacy fetches. If the fetch fails, it
 * shows a modal message with a localized header and the failure reason in the body. Both callbacks
 * are bound to delegates once in Awake, and every request reuses them.
 */
using Common;
using UnityEngine;
using UnityEngine.Analytics;

namespace Game
{
    public class DataPrivacyHandler : MonoBehaviour
    {
        private static readonly LocalizedFormattedText FAILURE_TEXT = new LocalizedFormattedText("FailedToGetPrivacyPage", 1);
        
        private System.Action<string> receivedAction;
        private System.Action<string> failureAction;
        private void Awake()
        {
            receivedAction = OnUrlReceived;
            failureAction = OnFailure;
        }

        public void OpenPrivacyDataPage()
        {
            DataPrivacy.FetchPrivacyUrl(receivedAction, failureAction);
        }

        private static void OnUrlReceived(string url)
        {
            Application.OpenURL(url);
        }

        private static void OnFailure(string reason)
        {
            // Slot 0 of the shared static text takes the reason before the text is formatted into
            // the body.
            FAILURE_TEXT.SetParameter(0, reason);

            var signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("DataPrivacy"));
            signal.AddParameter("BodyText", FAILURE_TEXT.ToString());
            signal.Dispatch();
        }
    }
}
