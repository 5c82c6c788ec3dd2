/*
 * Drives the title screen buttons. New game and sandbox both request a scene transition whose
 * action sets SchoolData.SandboxMode, closes the title screen and opens the custom logo panel.
 * Signals stop and hide the background video, or show and replay it. Quitting kills the process
 * outside the editor.
 */
using System;
using System.Diagnostics;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.Video;

namespace Game
{
    public class TitleScreenHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField] private VideoPlayer videoPlayer;

        private Action startGameTransitionAction;
        private Action sandboxModeTransitionAction;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(videoPlayer);

            // The delegates are created once here and reused by each transition request.
            startGameTransitionAction = StartGameTransitionAction;
            sandboxModeTransitionAction = SandboxModeTransitionAction;
            AddSignalListener(GameSignals.REMOVE_TITLE_VIDEO, RemoveVideo);
            AddSignalListener(GameSignals.RESTORE_TITLE_VIDEO, RestoreVideo);
        }

        public void StartGame()
        {
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(startGameTransitionAction, null, false));
        }

        private static readonly LocalizedFormattedText BODY_TEXT = new LocalizedFormattedText("ErrorDuringPacking", 1);

        private static void StartGameTransitionAction()
        {
            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(schoolData);

            // Set before the panels switch, so code that reads the school data afterwards sees the
            // chosen mode.
            schoolData.SandboxMode = false;
            OpenCustomLogo();
        }

        private static void OpenCustomLogo()
        {
            //Close current
            GameSignals.CLOSE_TITLE_SCREEN.Dispatch();
            //Open new
            GameSignals.OPEN_CUSTOM_LOGO_PANEL.Dispatch();
        }

        public void StartSandboxMode()
        {
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(sandboxModeTransitionAction, null, false));
        }

        private static void SandboxModeTransitionAction()
        {
            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(schoolData);

            schoolData.SandboxMode = true;
            OpenCustomLogo();
        }

        public void DoQuit()
        {
            if (!Application.isEditor)
            {
                // Outside the editor the process is killed at once; inside the editor this method
                // does nothing.
                Process.GetCurrentProcess().Kill();
            }
        }

        public void RemoveVideo(ISignalParameters parameters)
        {
            // Stops playback before hiding the object, and RestoreVideo reverses both steps.
            videoPlayer.Stop();
            videoPlayer.gameObject.Deactivate();
        }

        public void RestoreVideo(ISignalParameters parameters)
        {
            // The object is activated first so the player is enabled when Play is called.
            videoPlayer.gameObject.Activate();
            videoPlayer.Play();
        }
    }
}
