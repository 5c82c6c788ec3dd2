using Common.Signal;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shows and hides a panel: its root object is active while the panel is open. A panel whose
    /// open and close signals are named in the scene opens and closes on them, and one whose
    /// query is named in the scene (such as IS_STAFF_CONTEXT_OPENED) answers it with whether it is
    /// open.
    /// </summary>
    public class GuiPanelHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;

        [SerializeField]
        private string openSignal;

        [SerializeField]
        private string closeSignal;

        [SerializeField]
        private string openedQuery;

        private Signal.Signal open;
        private Signal.Signal close;

        private void Awake()
        {
            Assertion.AssertNotNull(root);
            if (!string.IsNullOrEmpty(openSignal))
            {
                open = Game.GameSignals.GetSignal(openSignal);
                open.AddListener(OnOpenSignal);
            }
            if (!string.IsNullOrEmpty(openedQuery))
            {
                var query = (Query<object, bool>)typeof(Game.GameQueries).GetField(openedQuery).GetValue(null);
                query.RegisterProvider(_ => Opened);
            }
            if (!string.IsNullOrEmpty(closeSignal))
            {
                close = Game.GameSignals.GetSignal(closeSignal);
                close.AddListener(OnCloseSignal);
            }
        }

        private void OnDestroy()
        {
            open?.RemoveListener(OnOpenSignal);
            close?.RemoveListener(OnCloseSignal);
        }

        public bool Opened => root.activeSelf;

        public void Open()
        {
            root.SetActive(true);
        }

        public void Close()
        {
            root.SetActive(false);
        }

        private void OnOpenSignal(ISignalParameters parameters)
        {
            Open();
        }

        private void OnCloseSignal(ISignalParameters parameters)
        {
            Close();
        }
    }
}
