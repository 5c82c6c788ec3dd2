/*
 * Fills in and submits a Unity Cloud user report from a feedback panel. Title-screen signals set a
 * flag. Opening the panel clears earlier attachments; outside the title screen it also triggers an
 * autosave and a world screenshot, then creates a new report. AttachFile lets the player pick
 * files in a native file browser. SendReport adds each picked file that still exists to the
 * current report, with a MIME type taken from its extension, and then submits.
 */
using Common;
using System.IO;
using System.Linq;
using Unity.Cloud.UserReporting;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class UserReportHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private UserReportingScript userReportingScript;
        [SerializeField]
        private Text attachmentLabel;
        [SerializeField]
        private Text email;
        [SerializeField]
        private Text name;
        [SerializeField]
        private Toggle subscribeToggle;
        /// <summary>
        /// The first filter combines all accepted types; the others narrow the picker to one kind.
        /// </summary>
        private readonly SFB.ExtensionFilter[] extensions = new SFB.ExtensionFilter[]
        {
                new SFB.ExtensionFilter("Image/Save/Log Files", new string[] {"png", "jpg", "jpeg", "gif", "xml", "txt"}),
                new SFB.ExtensionFilter("Image Files", new string[] {"png", "jpg", "jpeg", "gif"}),
                new SFB.ExtensionFilter("Save Files", new string[] {"xml"}),
                new SFB.ExtensionFilter("Log Files", new string[] {"txt"})
        };
        private string[] attachments;
        private bool isInTitleScreen;

        protected override void Awake()
        {
            base.Awake();
            Common.Assertion.AssertNotNull(email);
            Common.Assertion.AssertNotNull(name);
            Common.Assertion.AssertNotNull(subscribeToggle);
            AddSignalListener(GameSignals.OPEN_USER_REPORT_PANEL, OnOpen);
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, OnOpenTitleScreen);
            AddSignalListener(GameSignals.CLOSE_TITLE_SCREEN, OnCloseTitleScreen);
        }

        private void OnCloseTitleScreen(Common.Signal.ISignalParameters parameters)
        {
            isInTitleScreen = false;
        }

        private void OnOpenTitleScreen(Common.Signal.ISignalParameters parameters)
        {
            isInTitleScreen = true;
        }

        private void OnOpen(Common.Signal.ISignalParameters parameters)
        {
            Reset();
            if (!isInTitleScreen)
            {
                try
                {
                    // A failing autosave is logged and does not stop the screenshot or the report.
                    GameSignals.AUTO_SAVE.Dispatch();
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                    Debug.LogError(e.StackTrace);
                }
                userReportingScript.TakeWorldScreenshot();
            }
            userReportingScript.CreateUserReport();
        }

        private void Reset()
        {
            attachments = null;
            attachmentLabel.text = string.Empty;
        }

        public void AttachFile()
        {
            attachmentLabel.text = string.Empty;
            // Multiselect is enabled. Each pick replaces the previous selection rather than adding
            // to it, and the label lists every path followed by a comma and a space.
            attachments = SFB.StandaloneFileBrowser.OpenFilePanel("Attach Screenshot", "", extensions, true);
            foreach (string attachment in attachments)
                attachmentLabel.text += attachment + ", ";
        }

        public void SendReport()
        {
            if (attachments != null)
            {
                foreach (string attachment in attachments)
                {
                    // Filename is taken after the last backslash or slash.
                    string attachmentFilename = attachment.Split('\\', '/').Last();
                    // The extension is the text after the last dot; a name with no dot yields the
                    // whole name.
                    string extension = attachmentFilename.Split('.').Last();
                    string mimeType = "image/*";
                    switch (extension)
                    {
                        case "xml":
                        case "txt":
                            mimeType = "text/*";
                            break;
                    }
                    // Files deleted since they were picked are skipped silently.
                    if (File.Exists(attachment))
                        userReportingScript.CurrentUserReport.Attachments.Add(new UserReportAttachment(attachmentFilename, attachmentFilename, mimeType, File.ReadAllBytes(attachment)));
                }
            }
            
            // The report is submitted even when there are no attachments.
            userReportingScript.SubmitUserReport();
        }

        public void OpenExternalBugReportForm()
        {
            Application.OpenURL("http://bugs.studiosite.example/");
        }

        public void ClearError()
        {
            userReportingScript.ClearError();
        }
    }
}
