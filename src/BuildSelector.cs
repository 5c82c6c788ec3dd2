using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A button of the build menu for one entry (a BuildSelectorObject): its icon, its tooltip
    /// (the entry's name and, for staff, the yearly salary that a hire costs), and its toggle,
    /// which picks the entry's pointer mode when turned on.
    /// </summary>
    public class BuildSelector : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggle;

        [SerializeField]
        private RawImage selectorRawImage;

        [SerializeField]
        private PointerFollowingTooltipDispatcher tooltipDispatcher;

        public BuildSelectorObject BuildSelectorObject { get; private set; }

        protected RawImage SelectorRawImage => selectorRawImage;

        public virtual void Init(BuildSelectorObject buildSelectorObject, ToggleGroup toggleGroup)
        {
            Assertion.AssertNotNull(toggle);
            Assertion.AssertNotNull(selectorRawImage);
            BuildSelectorObject = buildSelectorObject;
            toggle.group = toggleGroup;
            toggle.onValueChanged.AddListener(OnValueChanged);
            InitIconImage();
            UpdateTooltip();
        }

        /// <summary>
        /// The entry's icon, the image of its name.
        /// </summary>
        public virtual void InitIconImage()
        {
            InitIconImage(BuildSelectorObject.Name);
        }

        protected void InitIconImage(string imageId)
        {
            selectorRawImage.texture = StreamingTexturePool.RequestTexture(imageId);
        }

        protected void UpdateTooltip()
        {
            string name = LocalizationCenter.GetTranslation(BuildSelectorObject.Name);
            string body = StaffType.TryConvertFromId(BuildSelectorObject.Name, out StaffType staffType)
                ? "$" + TextUtils.AsCommaSeparated(staffType.ScaledYearlySalary)
                : string.Empty;
            tooltipDispatcher?.InitWithTranslation(name, body);
        }

        private void OnValueChanged(bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            Signal signal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            signal.ClearParameters();
            signal.AddParameter("InputMode", BuildSelectorObject.InputMode);
            signal.AddParameter("TileItemId", BuildSelectorObject.Name);
            signal.AddParameter("BuildSelectorObject", BuildSelectorObject);
            signal.Dispatch();
        }
    }
}
