/*
 * Save panel whose filter text field holds the name to save under. It is prefilled with the last
 * save name and replaced by a selected row's name. DoSave, from the button or the DO_SAVE signal,
 * asks for confirmation when the name exists and otherwise saves at once by dispatching
 * PROCESS_SAVE. It then shows a success or error modal. PROCESS_SAVE also makes the load panel
 * refresh its list.
 */
using Common;
using Common.Signal;
using System;

namespace Game
{
    class SavePanelHandler : FilesPanelHandler
    {
        protected override void Awake()
        {
            base.Awake();

            GameSignals.OPEN_SAVE_PANEL.AddListener(OnOpenSavePanel);
            GameSignals.DO_SAVE.AddListener(DoSave);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameSignals.OPEN_SAVE_PANEL.RemoveListener(OnOpenSavePanel);
            GameSignals.DO_SAVE.RemoveListener(DoSave);
        }

        private void OnOpenSavePanel(ISignalParameters parameters)
        {
            FilterText.text = GameQueries.GET_LAST_SAVE_FILENAME.Execute();
            RepopulateItems();
            ClearSelectedFile();
        }

        protected override void OnSelectSaveSlot(ISignalParameters parameters)
        {
            base.OnSelectSaveSlot(parameters);

            FilterText.text = parameters.GetParameter("Name") as string;
        }

        /// <summary>
        /// Catches failures escaping ProcessSave, which handles dispatch errors itself, such as
        /// ones from its modal or list refresh. A message containing "112" picks the
        /// NotEnoughDriveSpace text, and anything else the generic one.
        /// </summary>
        private void ExecuteSave(string fileName)
        {
            try
            {
                ProcessSave(fileName);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
                UnityEngine.Debug.LogError(e.StackTrace);
                string errorTextFormat;
                if(e.Message.Contains("112"))
                {
                    errorTextFormat = LocalizationCenter.GetTranslation("NotEnoughDriveSpace");
                }
                else
                {
                    errorTextFormat = LocalizationCenter.GetTranslation("ErrorWhileSavingFile");
                }

                ShowModal(errorTextFormat);
            }
        }

        /// <summary>
        /// Listeners get the name with file-name-unsafe characters removed, while the success modal
        /// and list check use the name as typed.
        /// </summary>
        private void ProcessSave(string fileName)
        {
            try
            {
                var signal = GameSignals.PROCESS_SAVE;
                signal.ClearParameters();
                signal.AddParameter("Name", TextUtils.RemoveFileNameUnsafeCharacters(fileName));
                signal.Dispatch();
            }
            catch (Exception e)
            {
                ShowModalError(e);
                return;
            }

            ShowModal(string.Format(LocalizationCenter.GetTranslation("SaveSuccessful"), fileName));

            // Only a new name changes the list, so an overwrite skips the refresh.
            if (!ContainsFile(fileName))
                RepopulateItems();
        }

        /// <summary>
        /// Shows the exception message itself, unless it contains "112", which uses the Error.112
        /// translation instead.
        /// </summary>
        private static void ShowModalError(Exception e)
        {
            string message = e.Message;
            if (e.Message.Contains("112"))
            {
                message = LocalizationCenter.GetTranslation("Error.112");
            }

            var signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveError"));
            signal.AddParameter("BodyText", message);
            signal.Dispatch();
        }

        private static void ShowModal(string body)
        {
            var signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveGame"));
            signal.AddParameter("BodyText", body);
            signal.Dispatch();
        }

        private void DoSave(ISignalParameters parameters)
        {
            DoSave();
        }

        /// <summary>
        /// Empty text does nothing. An existing name goes through the confirmation modal, whose
        /// action calls ExecuteSave later.
        /// </summary>
        public void DoSave()
        {
            string text = FilterText.text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (ContainsFile(FilterText.text))
            {
                AskOverwrite(text);
                return;
            }

            ExecuteSave(text);
        }

        private void AskOverwrite(string filename)
        {
            var signal = GameSignals.OPEN_CONFIRMATION_MODAL;
            signal.ClearParameters();

            // The lambda captures filename, so confirming saves under the name shown in the
            // question even if the field changed meanwhile.
            signal.AddParameter("Action", new Action(() => ExecuteSave(filename)));
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveGame"));

            string body = string.Format(LocalizationCenter.GetTranslation("ConfirmOverwrite"), filename);
            signal.AddParameter("BodyText", body);
            signal.Dispatch();
        }

        public void DoBack()
        {
            GameSignals.CLOSE_SAVE_PANEL.Dispatch();
        }
    }
}
