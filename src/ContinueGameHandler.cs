using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ContinueGameHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField] private Button continueGame;

        private string lastSavedFile; //to hold the name of the last saved game file path

        protected override void Awake()
        {
            base.Awake();
            // The path is queried again on both signals so the button matches the last save at
            // that moment.
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, GetLastSavedFile);
            AddSignalListener(GameSignals.CLOSE_LOAD_PANEL, GetLastSavedFile);
        }

        /// <summary>
        /// Activate the Continue button if last saved name is not empty
        /// then save the file path so we can use it later on click
        /// </summary>
        /// <param name="parameters"></param>
        private void GetLastSavedFile(ISignalParameters parameters)
        {
            lastSavedFile = GameQueries.GET_LAST_SAVED_FILE_PATH.Execute();
            // A null or empty path means there is nothing to continue, so the button is disabled.
            if (string.IsNullOrEmpty(lastSavedFile))
            {
                continueGame.interactable = false;
            }
            else
            {
                continueGame.interactable = true;
            }
        }

        public void DoContinueGame()
        {
            var signal = GameSignals.CONTINUE_GAME;
            // The signal object is shared, so old parameters are cleared first. The path sent is
            // the one cached at the last refresh.
            signal.ClearParameters();
            signal.AddParameter("Name", lastSavedFile);
            signal.Dispatch();
        }
    }
}
