/*
 * Loads a saved game through a state machine that Update ticks every frame. It runs Idle, FadeOut,
 * Load, FadeIn, Done and back to Idle, with SaveUnsupportedPrompt and ErrorPrompt branching from
 * Load. A load starts from the panel selection (DoLoad, or ContinueGame) or from a LOAD_GAME_FILE
 * request carrying a path and callbacks, and both end by sending PLAY. The Load state dispatches
 * PROCESS_LOAD with this object as processor. The loader then answers through OnLoadStep,
 * OnLoadError and Finish, whose events move the machine on.
 */
using Common;
using Common.Fsm;
using Common.Signal;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    class LoadPanelHandler : FilesPanelHandler, LoadingProcessor
    {
        [SerializeField]
        private Button backButton;

        /// <summary>
        /// Callbacks for scene transitions and prompt coroutines, built once in Awake so they can
        /// capture the fsm field.
        /// </summary>
        private Action openLoadingScreen;
        private Action closeLoadingScreen;
        private Action saveUnsupportedAction;
        private Action loadErrorAction;
        private Action sendFinished;

        /// <summary>
        /// Event names sent to the machine; IDLE is also the name of its start state.
        /// </summary>
        private const string IDLE = "Idle";
        private const string PLAY = "Play";
        private const string FINISHED = "Finished";
        private const string SAVE_UNSUPPORTED = "SaveUnsupported";
        private const string ERROR = "Error";

        private readonly Fsm fsm = new Fsm("LoadFSM");

        private readonly LocalizedFormattedText saveNoLongerSupported = new LocalizedFormattedText("SavesNoLongerSupported");
        private readonly Common.FormattedText loadingLocalizationFormat = new Common.FormattedText("LoadingTexts/{0}");
        private readonly Common.FormattedText loadingFormat = new Common.FormattedText("{0}...");

        private FsmState load;
        /// <summary>
        /// LoadGameFile sets this so DoLoadSequence loads filePath instead of SelectedFile; DoLoad
        /// and DoLoadSequence clear it.
        /// </summary>
        private bool loadGameFile;
        private string filePath;
        /// <summary>
        /// Optional callbacks from a LOAD_GAME_FILE request. The transition one runs when the
        /// loading screen opens, begin runs before PROCESS_LOAD is dispatched, and finish runs in
        /// Finish. Each may be null.
        /// </summary>
        private Action loadGameFileTransitionAction;
        private Action loadGameFileBeginAction;
        private Action loadGameFileFinishAction;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(backButton);

            // Runs within the fade-out transition: the request's transition callback first, then
            // the signals that swap the title screen for the loading animation.
            openLoadingScreen = () =>
            {
                loadGameFileTransitionAction?.Invoke();

                GameSignals.LOAD_PROCESS_STARTED.Dispatch();
                GameSignals.CLOSE_TITLE_SCREEN.Dispatch();
                GameSignals.OPEN_LOADING_ANIMATION_SCREEN.Dispatch();
            };

            closeLoadingScreen = () => GameSignals.CLOSE_LOADING_ANIMATION_SCREEN.Dispatch();

            // Both failure actions return to the title screen and show a modal. They then send
            // FINISHED, so the prompt state moves to Done and on to Idle.
            saveUnsupportedAction = () =>
            {
                OpenMainMenu();

                Signal sm = GameSignals.SHOW_MODAL_MESSAGE;
                sm.ClearParameters();
                sm.AddParameter("HeaderText", LocalizationCenter.GetTranslation("LoadGame"));
                sm.AddParameter("BodyText", saveNoLongerSupported.ToString(BuildNumber.ResolveBuildText(91)));
                sm.Dispatch();
                fsm.SendEvent(FINISHED);
            };

            loadErrorAction = () =>
            {
                OpenMainMenu();

                Signal sm = GameSignals.SHOW_MODAL_MESSAGE;
                sm.ClearParameters();
                sm.AddParameter("HeaderText", LocalizationCenter.GetTranslation("LoadGame"));
                sm.AddParameter("BodyText", LocalizationCenter.GetTranslation("ErrorDuringLoading"));
                sm.Dispatch();
                fsm.SendEvent(FINISHED);
            };

            // Passed with both scene transitions; the FINISHED it sends moves FadeOut to Load and
            // FadeIn to Done.
            sendFinished = () => fsm.SendEvent(FINISHED);

            // The machine is built and started in Idle before the listeners below can send PLAY to
            // it.
            PrepareFsm();

            GameSignals.OPEN_LOAD_PANEL.AddListener(OnOpenLoadPanel);
            GameSignals.OPEN_LOAD_PANEL_HIDE_BACK_BUTTON.AddListener(OpenHideBackButton);
            GameSignals.PROCESS_SAVE.AddListener(OnProcessSave);
            GameSignals.LOAD_GAME_FILE.AddListener(LoadGameFile);
            GameSignals.CONTINUE_GAME.AddListener(ContinueGame);
        }

        /// <summary>
        /// A missing or non-string "Name" parameter gives null, which DoLoad ignores.
        /// </summary>
        void ContinueGame(ISignalParameters parameters)
        {
            SelectedFile = parameters.GetParameter("Name") as string;
            DoLoad();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameSignals.OPEN_LOAD_PANEL.RemoveListener(OnOpenLoadPanel);
            GameSignals.OPEN_LOAD_PANEL_HIDE_BACK_BUTTON.RemoveListener(OpenHideBackButton);
            GameSignals.PROCESS_SAVE.RemoveListener(OnProcessSave);
            GameSignals.LOAD_GAME_FILE.RemoveListener(LoadGameFile);
            GameSignals.CONTINUE_GAME.RemoveListener(ContinueGame);
        }

        /// <summary>
        /// Shared by both failure prompts: closes the loading animation, blocking UI and panels,
        /// pauses, and shows the title screen.
        /// </summary>
        private static void OpenMainMenu()
        {
            GameSignals.CLOSE_LOADING_ANIMATION_SCREEN.Dispatch();
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            GameSignals.CLOSE_ALL_PANELS.Dispatch();
            GameSignals.PAUSE.Dispatch();
            GameSignals.OPEN_TITLE_SCREEN.Dispatch();
        }

        void PrepareFsm()
        {
            FsmState idle = fsm.AddState(IDLE);
            FsmState fadeOut = fsm.AddState("FadeOut");
            load = fsm.AddState("Load");
            FsmState saveUnsupportedPrompt = fsm.AddState("SaveUnsupportedPrompt");
            FsmState errorPrompt = fsm.AddState("ErrorPrompt");
            FsmState fadeIn = fsm.AddState("FadeIn");
            FsmState done = fsm.AddState("Done");

            // FadeOut requests a scene transition carrying openLoadingScreen and sendFinished; the
            // latter advances to Load.
            fadeOut.AddAction(new FsmDelegateAction(fadeOut, (owner) =>
            {
                GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(openLoadingScreen, sendFinished));
            }));

            // Load runs the load sequence, and which of its three transitions fires depends on
            // Finish, OnLoadError or a caught exception.
            load.AddAction(new FsmDelegateAction(load, (owner) => DoLoadSequence()));
            // The failure prompts start a coroutine instead of requesting a transition at once.
            saveUnsupportedPrompt.AddAction(new FsmDelegateAction(saveUnsupportedPrompt, (owner) => Timing.RunCoroutine(RequestTransitionDueToErrorLater(saveUnsupportedAction))));
            errorPrompt.AddAction(new FsmDelegateAction(errorPrompt, (owner) => Timing.RunCoroutine(RequestTransitionDueToErrorLater(loadErrorAction))));
            // FadeIn announces the load as done before the transition that closes the loading
            // screen. LOAD_GAME_FILE_DONE_AFTER_TRANSITION follows in Done once sendFinished runs.
            fadeIn.AddAction(new FsmDelegateAction(fadeIn, (owner) =>
            {
                GameSignals.LOAD_GAME_FILE_DONE.Dispatch();
                GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(closeLoadingScreen, sendFinished));
            }));

            // Done sends FINISHED from its own action, so the machine goes straight back to Idle,
            // ready for the next PLAY.
            done.AddAction(new FsmDelegateAction(done, (FsmState owner) =>
            {
                GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION.Dispatch();
                owner.SendEvent(FINISHED);
            }));

            // Idle is left only on PLAY, and every path, success or failure, reaches Done and then
            // Idle.
            idle.AddTransition(PLAY, fadeOut);
            fadeOut.AddTransition(FINISHED, load);
            load.AddTransition(FINISHED, fadeIn);
            load.AddTransition(SAVE_UNSUPPORTED, saveUnsupportedPrompt);
            load.AddTransition(ERROR, errorPrompt);
            saveUnsupportedPrompt.AddTransition(FINISHED, done);
            errorPrompt.AddTransition(FINISHED, done);
            fadeIn.AddTransition(FINISHED, done);
            done.AddTransition(FINISHED, idle);

            fsm.Start(IDLE);
        }

        /// <summary>
        /// Waits five frames, then requests a transition carrying only the prompt action, with no
        /// completion callback; the prompt action sends FINISHED itself.
        /// </summary>
        private static IEnumerator<float> RequestTransitionDueToErrorLater(Action errorAction)
        {
            // We need to at least wait till the fade out transition finishes.
            for (int i = 0; i < 5; ++i)
                yield return Timing.WaitForOneFrame;

            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(errorAction));
        }

        /// <summary>
        /// Ticks the machine once per frame; no other code here calls fsm.Update.
        /// </summary>
        private void Update()
        {
            fsm.Update();
        }

        /// <summary>
        /// A save changes the file list, so the panel refreshes its items and resets filter, back
        /// button and selection.
        /// </summary>
        private void OnProcessSave(ISignalParameters parameters)
        {
            RepopulateItems();
            OnOpenLoadPanel(parameters);
        }

        private void OnOpenLoadPanel(ISignalParameters parameters)
        {
            FilterText.text = string.Empty;
            backButton.gameObject.Activate();
            ClearSelectedFile();
            RepopulateItems();
        }

        /// <summary>
        /// OPEN_LOAD_PANEL reaches OnOpenLoadPanel, which activates the back button, so hiding it
        /// comes after the dispatch.
        /// </summary>
        private void OpenHideBackButton(ISignalParameters parameters)
        {
            GameSignals.OPEN_LOAD_PANEL.Dispatch();
            backButton.gameObject.Deactivate();
        }

        /// <summary>
        /// Does nothing without a selection. It sends PLAY only when the name is among the known
        /// save files; otherwise only the started signal goes out.
        /// </summary>
        public void DoLoad()
        {
            if (string.IsNullOrEmpty(SelectedFile))
            {
                return;
            }

            GameSignals.LOADING_FILE_FROM_LOAD_PANEL_STARTED.Dispatch();

            // Clears the path flag and any callbacks left over from an earlier LoadGameFile request
            // so a panel load uses the selection and runs none of them.
            loadGameFile = false;
            loadGameFileTransitionAction = null;
            loadGameFileBeginAction = null;
            loadGameFileFinishAction = null;

            if (FilesPanelHandler.SaveFiles.Contains(SelectedFile))
            {
                GameSignals.CLOSE_LOAD_PANEL.Dispatch();
                GameSignals.PAUSE.Dispatch();
                fsm.SendEvent(PLAY);
            }
        }

        /// <summary>
        /// Loads from an explicit path rather than the selection. Unlike DoLoad, it dispatches no
        /// PAUSE and does not check that the file is listed.
        /// </summary>
        void LoadGameFile(LoadingParameter parameters)
        {
            loadGameFile = true;
            filePath = parameters.Path;
            loadGameFileTransitionAction = parameters.TransitionAction;
            loadGameFileBeginAction = parameters.BeginAction;
            loadGameFileFinishAction = parameters.FinishAction;

            GameSignals.CLOSE_LOAD_PANEL.Dispatch();
            fsm.SendEvent(PLAY);
        }

        public void DoBack()
        {
            GameSignals.CLOSE_LOAD_PANEL.Dispatch();
        }

        /// <summary>
        /// Clears the current game and reverts scenario overrides before loading; the begin
        /// callback runs after that cleanup.
        /// </summary>
        private void DoLoadSequence()
        {
            GameSignals.PAUSE_PLAYER_PROMPTS.Dispatch();
            GameSignals.DISABLE_SOUND_EFFECTS.Dispatch();
            GameSignals.CLEAR_ALL.Dispatch();
            GameSignals.CLEAR_TILES.Dispatch();
            GameSignals.REVERT_SCENARIO_OVERRIDES.Dispatch();

            loadGameFileBeginAction?.Invoke();

            // The branches differ only in passing "Path" or "Name" to PROCESS_LOAD. Exceptions
            // escaping Dispatch become SAVE_UNSUPPORTED or ERROR below.
            try
            {
                if (loadGameFile)
                {
                    var loadSignal = GameSignals.PROCESS_LOAD;
                    loadSignal.ClearParameters();
                    loadSignal.AddParameter("Processor", this);
                    loadSignal.AddParameter("Path", filePath);
                    loadSignal.Dispatch();

                    loadGameFile = false;
                }
                else
                {
                    var loadSignal = GameSignals.PROCESS_LOAD;
                    loadSignal.ClearParameters();
                    loadSignal.AddParameter("Processor", this);
                    loadSignal.AddParameter("Name", SelectedFile);
                    loadSignal.Dispatch();
                }
            }
            catch (SaveNoLongerSupportedException e)
            {
                // The specific exception is caught first, so an old save gets the unsupported
                // prompt and any other failure the generic error prompt.
                UnityEngine.Debug.LogError(e.Message);
                UnityEngine.Debug.LogError(e.StackTrace);
                fsm.SendEvent(SAVE_UNSUPPORTED);
            }
            catch (Exception e)
            { 
                UnityEngine.Debug.LogError(e.Message);
                UnityEngine.Debug.LogError(e.StackTrace);
                fsm.SendEvent(ERROR);
            }
        }

        /// <summary>
        /// Turns a loader step into a progress update. For example, managerId "Tiles" gives key
        /// "LoadingTexts/Tiles", whose raw translation is shown with "..." appended, next to the
        /// progress value.
        /// </summary>
        public void OnLoadStep(AcademiaComponent loader, float progress, string managerId)
        {
            string rawTranslationKey = LocalizationCenter.GetRawTranslation(loadingLocalizationFormat.ToString(managerId));
            GameSignals.UPDATE_LOADING_PROGRESS.Dispatch(new UpdateLoadingProgress(progress, loadingFormat.ToString(rawTranslationKey)));
        }

        /// <summary>
        /// Lets the loader report a failure without throwing; it takes the same ERROR path as a
        /// caught exception.
        /// </summary>
        public void OnLoadError()
        {
            fsm.SendEvent(ERROR);
        }

        /// <summary>
        /// Runs the request's finish callback before FINISHED moves Load to FadeIn.
        /// </summary>
        public void Finish()
        {
            loadGameFileFinishAction?.Invoke();
            fsm.SendEvent(FINISHED);
        }
    }
}
