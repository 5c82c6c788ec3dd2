/*
 * Awake hides the panel and listens for the open signal. Open keeps the Action and fills in both
 * texts. DoYes closes through DoNo first and then runs the kept Action.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The confirmation modal: OPEN_CONFIRMATION_MODAL carries its header and body texts and the
    /// Action that Yes runs; Yes and No close it.
    /// </summary>
    public class ConfirmationModalHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private Text headerText;

        [SerializeField]
        private Text bodyText;

        private Action action;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(panel);
            Assertion.AssertNotNull(headerText);
            Assertion.AssertNotNull(bodyText);
            panel.Deactivate();
            AddSignalListener(GameSignals.OPEN_CONFIRMATION_MODAL, Open);
        }

        private void Open(ISignalParameters parameters)
        {
            // A parameter that is not an Action becomes null through the "as" cast, and Yes then
            // only closes the panel.
            action = parameters.GetParameter("Action") as Action;
            headerText.text = parameters.GetParameter("HeaderText") as string;
            bodyText.text = parameters.GetParameter("BodyText") as string;
            panel.Activate();
        }

        public void DoYes()
        {
            // The Action is copied before DoNo clears the field, so the panel is closed before it
            // runs; an Action that opens the modal again keeps its new panel and Action.
            Action confirmed = action;
            DoNo();
            confirmed?.Invoke();
        }

        public void DoNo()
        {
            action = null;
            panel.Deactivate();
        }
    }
}
