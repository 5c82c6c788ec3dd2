/*
 * Button handlers for a feedback popup: each one closes the popup by signal and opens an external
 * page in the browser. The exception is the bug form when the UseUnityUserReport game variable is
 * true, which dispatches the signal that opens the in-game user report panel instead.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class HudUserReportHandler : MonoBehaviour
    {
        private static readonly BoolGameVariable USE_UNITY_USER_REPORT = new BoolGameVariable("UseUnityUserReport");

        public void DoOpenBugForm()
        {
            GameSignals.CLOSE_FEEDBACK_POPUP.Dispatch();
            if (USE_UNITY_USER_REPORT.Value)
                GameSignals.OPEN_USER_REPORT_PANEL.Dispatch();
            else
                Application.OpenURL("http://bugs.studiosite.example/");
        }

        public void DoOpenFeedbackForm()
        {
            Application.OpenURL("http://www.studiosite.example/contact/");
            GameSignals.CLOSE_FEEDBACK_POPUP.Dispatch();
        }

        public void DoOpenGoogleForm()
        {
            GameSignals.CLOSE_FEEDBACK_POPUP.Dispatch();
            Application.OpenURL("http://bugs.studiosite.example/");
        }
    }
}
