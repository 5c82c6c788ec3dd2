using Common.Signal;

using UnityEngine;

namespace Game
{
    /// <summary>
    /// Input process for opening the panel where the user hires staff.
    /// </summary>
    internal class HireStaffPanelInputProcess : InputProcessAdapter
    {
        private readonly Signal panelOpenerSignal;

        public HireStaffPanelInputProcess(Signal panelOpenerSignal)
        {
            this.panelOpenerSignal = panelOpenerSignal;
        }

        public override void Start()
        {
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            panelOpenerSignal.Dispatch();
        }
    }
}
