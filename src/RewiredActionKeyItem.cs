using Common;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// One rebindable hotkey row: the action's translated name and two key buttons (primary and
    /// secondary), each with the mapper context that a click starts.
    /// </summary>
    public class RewiredActionKeyItem : MonoBehaviour
    {
        [SerializeField]
        private Text actionLabel;

        [SerializeField]
        private Button primaryKey;

        [SerializeField]
        private Text primaryKeyText;

        [SerializeField]
        private Button secondaryKey;

        [SerializeField]
        private Text secondaryKeyText;

        private string label;

        public InputAction Action { get; private set; }

        public AxisRange AxisRange { get; private set; }

        public Button PrimaryKey => primaryKey;

        public Text PrimaryKeyText => primaryKeyText;

        public Button SecondaryKey => secondaryKey;

        public Text SecondaryKeyText => secondaryKeyText;

        public InputMapper.Context PrimaryContext { get; set; }

        public InputMapper.Context SecondaryContext { get; set; }

        public void Init(InputAction action, AxisRange axisRange, string label)
        {
            Action = action;
            AxisRange = axisRange;
            this.label = label;
            LocalizeActionName();
        }

        /// <summary>
        /// The label is translated under the "Hotkeys/" prefix, as the category headers are.
        /// </summary>
        public void LocalizeActionName()
        {
            actionLabel.text = LocalizationCenter.GetTranslation("Hotkeys/" + label);
        }
    }
}
