/*
 * Defers opening the scenario-complete panel while exams are being processed. Three signal
 * listeners share two flags. PROCESS_EXAMS blocks opening, and TRY_OPEN either opens the panel now
 * or records a pending request. CHECK_OPEN dispatches any pending request and then unblocks.
 */
using CommonEcs;
using Game;
using Rewired;
using UnityEngine;
using Common;
using Common.Signal;

namespace Game
{
    public class ScenarioCompletePanelHandler : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Set when an open was requested while blocked; cleared as soon as the deferred open is
        /// dispatched.
        /// </summary>
        private bool openRequested = false;
        private bool openAllowed = true;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.PROCESS_EXAMS, OnProcessExams);
            AddSignalListener(GameSignals.TRY_OPEN_SCENARIO_COMPLETE_PANEL, TryOpen);
            AddSignalListener(GameSignals.CHECK_OPEN_SCENARIO_COMPLETE_PANEL, CheckOpen);
        }

        private void OnProcessExams(Common.Signal.ISignalParameters parameters)
        {
            openAllowed = false;
        }

        private void TryOpen(Common.Signal.ISignalParameters parameters)
        {
            if (openAllowed)
            {
                GameSignals.OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
            }
            else
            {
                // The request is remembered instead of dropped, and repeated requests while
                // blocked collapse into one later open.
                openRequested = true;
            }
        }

        private void CheckOpen(Common.Signal.ISignalParameters parameters)
        {
            if (openRequested)
            {
                GameSignals.OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
                openRequested = false;
            }

            // Opening is allowed again even when no request was pending, so later TRY_OPEN signals
            // open the panel immediately.
            openAllowed = true;
        }
    }
}
