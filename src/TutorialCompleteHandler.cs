/*
 * Requests a scene transition whose callback, built once in Awake, closes all panels and the
 * tutorial complete message, then opens the title screen and the tutorial menu, in that order.
 */
using System;
using UnityEngine;

namespace Game {
    public class TutorialCompleteHandler : MonoBehaviour {
        private Action transitionAction;

        private void Awake() {
            transitionAction = delegate {
                GameSignals.CLOSE_ALL_PANELS.Dispatch();
                GameSignals.CLOSE_TUTORIAL_COMPLETE_MESSAGE.Dispatch();
                GameSignals.OPEN_TITLE_SCREEN.Dispatch();
                GameSignals.OPEN_TUTORIAL_MENU.Dispatch();
            };
        }

        public void TransitionToTutorialMenu() {
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(transitionAction, null, false));
        }
    }
}
