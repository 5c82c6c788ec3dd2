/*
 * Drives a loading screen's progress bar and label from signals. Opening the screen hides both. A
 * progress update sets the bar value and the label text and shows both, while a label update sets
 * and shows only the label.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class LoadingScreenHandler : SignalHandlerAcademiaComponent {
        [SerializeField]
        private Slider progressBar;

        [SerializeField]
        private Text progressLabel;

        protected override void Awake() {
            base.Awake();
            Assertion.AssertNotNull(progressBar);
            Assertion.AssertNotNull(progressLabel);

            // The base class manages this listener. The two listeners added directly below are
            // removed in OnDestroy, before the base cleanup runs.
            AddSignalListener(GameSignals.OPEN_LOADING_ANIMATION_SCREEN, OnOpen);

            GameSignals.UPDATE_LOADING_PROGRESS.AddListener(UpdateProgress);
            GameSignals.UPDATE_LOADING_LABEL.AddListener(UpdateLabel);
        }

        protected override void OnDestroy() {
            GameSignals.UPDATE_LOADING_PROGRESS.RemoveListener(UpdateProgress);
            GameSignals.UPDATE_LOADING_LABEL.RemoveListener(UpdateLabel);
            base.OnDestroy();
        }

        private void OnOpen(ISignalParameters parameters) {
            progressBar.gameObject.Deactivate();
            progressLabel.gameObject.Deactivate();
        }

        private void UpdateProgress(UpdateLoadingProgress parameter) {
            progressBar.value = parameter.progress;
            progressBar.gameObject.Activate();

            progressLabel.text = parameter.label;
            progressLabel.gameObject.Activate();
        }

        private void UpdateLabel(UpdateLoadingProgress parameter) {
            progressLabel.text = parameter.label;
            progressLabel.gameObject.Activate();
        }
    }
}
