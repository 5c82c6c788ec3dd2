using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shows and hides a panel: its root object is active while the panel is open.
    /// </summary>
    public class GuiPanelHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;

        private void Awake()
        {
            Assertion.AssertNotNull(root);
        }

        public void Open()
        {
            root.SetActive(true);
        }

        public void Close()
        {
            root.SetActive(false);
        }
    }
}
