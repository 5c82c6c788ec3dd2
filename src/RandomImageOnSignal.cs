/*
 * Shows a randomly chosen image from streaming assets in a RawImage. When a signal name is set,
 * that signal loads a new texture and the destroy signal destroys it. When no name is set,
 * enabling the component loads a texture and disabling it destroys the texture. Each load picks
 * one entry of fileNames and appends it to basePath.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class RandomImageOnSignal : SignalHandlerAcademiaComponent {
        [SerializeField]
        private RawImage image;

        [SerializeField]
        private string basePath;

        [SerializeField]
        private string[] fileNames;

        [SerializeField]
        private string signal;

        [SerializeField]
        private string destroySignal;

        private Texture2D texture2D;
        private string fullPath;

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotEmpty(basePath);
            Assertion.AssertNotNull(fileNames);
            Assertion.AssertNotNull(image);

            if (!string.IsNullOrEmpty(signal)) {
                AddSignalListener(GameSignals.GetSignal(signal), OnSignal);
                AddSignalListener(GameSignals.GetSignal(destroySignal), OnClose);
            }

            // The prefix is added once, in Awake. The strings are joined directly, so the
            // configured basePath and file names must include their own separators.
            basePath = Application.streamingAssetsPath + basePath;
        }

        private void OnClose(ISignalParameters parameters) {
            Destroy(texture2D);
        }

        private void OnSignal(ISignalParameters parameters) {
            // The integer overload of Random.Range excludes its upper bound, so any index from 0
            // to Length - 1 can be chosen.
            fullPath = basePath + fileNames[Random.Range(0, fileNames.Length)];
            texture2D = StreamingTexturePool.CreateTextureFromFile(fullPath);
            image.texture = texture2D;
        }

        private void OnEnable() {
            if (!string.IsNullOrEmpty(signal)) {
                return;
            }

            fullPath = basePath + fileNames[Random.Range(0, fileNames.Length)];
            texture2D = StreamingTexturePool.CreateTextureFromFile(fullPath);
            image.texture = texture2D;
        }

        private void OnDisable() {
            if (!string.IsNullOrEmpty(signal)) {
                return;
            }

            Destroy(texture2D);
        }
    }
}
