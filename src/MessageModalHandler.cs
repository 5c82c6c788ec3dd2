/*
 * Shows a message modal. OpenModalMessage fills the shared SHOW_MODAL_MESSAGE signal with a header
 * and body and dispatches it. Show, listening for that signal, writes both texts and activates the
 * panel. DoOk, which the CLOSE_MODAL_MESSAGE signal also calls, hides the panel again.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The message modal: SHOW_MODAL_MESSAGE carries its header and body texts, which it shows in
    /// its panel until OK (or CLOSE_MODAL_MESSAGE) closes it.
    /// </summary>
    public class MessageModalHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private Text headerText;

        [SerializeField]
        private Text bodyText;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(panel);
            Assertion.AssertNotNull(headerText);
            Assertion.AssertNotNull(bodyText);
            // The panel stays hidden until the first message arrives.
            panel.Deactivate();
            AddSignalListener(GameSignals.SHOW_MODAL_MESSAGE, Show);
            AddSignalListener(GameSignals.CLOSE_MODAL_MESSAGE, _ => DoOk());
        }

        private void Show(ISignalParameters parameters)
        {
            // The "as" cast turns a missing or non-string parameter into null instead of throwing.
            headerText.text = parameters.GetParameter("HeaderText") as string;
            bodyText.text = parameters.GetParameter("BodyText") as string;
            panel.Activate();
        }

        public void DoOk()
        {
            panel.Deactivate();
        }

        public static void OpenModalMessage(string header, string body)
        {
            Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
            // The signal object is shared, so clearing it drops any parameters left over from an
            // earlier dispatch.
            signal.ClearParameters();
            signal.AddParameter("HeaderText", header);
            signal.AddParameter("BodyText", body);
            signal.Dispatch();
        }
    }
}
