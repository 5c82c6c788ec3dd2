// Stand-in for Unity's UI package (UnityEngine.UI): the widgets keep their state and raise their
// events; nothing is drawn. A click is the host calling the button's onClick, or a pointer click
// that the host sends to it.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }

        public Rect uvRect { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    /// <summary>Takes the pointer's hits on its canvas's graphics while enabled; no hits are cast here.</summary>
    public class GraphicRaycaster : Behaviour
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A click reaches onClick only while the button can be pressed.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>A toggle counts in its group while it is active, as in the engine.</summary>
        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                JoinGroup();
            }
        }

        private void JoinGroup()
        {
            if (m_Group != null && isActiveAndEnabled)
            {
                m_Group.toggles.Add(this);
                if (m_IsOn)
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        private void OnEnable() => JoinGroup();

        private void OnDisable() => m_Group?.toggles.Remove(this);

        /// <summary>A click turns the toggle over while it can be pressed.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                isOn = !isOn;
            }
        }

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.ActiveToggle == this)
                {
                    return;
                }
                m_IsOn = value;
                if (value)
                {
                    m_Group?.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal Toggle ActiveToggle => toggles.Find(t => t.isOn);

        public bool AnyTogglesOn() => ActiveToggle != null;

        /// <summary>Turns every toggle of the group off, when the group allows it.</summary>
        public void SetAllTogglesOff()
        {
            foreach (var toggle in toggles.ToArray())
            {
                toggle.isOn = false;
            }
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            bool allow = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var other in toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
            allowSwitchOff = allow;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public bool wholeNumbers { get; set; }

        public float value
        {
            get => m_Value;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    clamped = Mathf.Round(clamped);
                }
                if (m_Value == clamped)
                {
                    return;
                }
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string textValue = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        /// <summary>Raised when the player ends editing the text (the host does after typing it).</summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get => textValue;
            set
            {
                if (textValue == value)
                {
                    return;
                }
                textValue = value ?? string.Empty;
                onValueChanged.Invoke(textValue);
            }
        }
    }

    /// <summary>A list of options of which one is chosen; the value stays within the options, as the engine keeps it, and a change is told.</summary>
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int valueIndex;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        /// <summary>Raised when a choice changes the value.</summary>
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get => valueIndex;
            set
            {
                int chosen = Mathf.Clamp(value, 0, options.Count - 1);
                if (chosen == valueIndex)
                {
                    return;
                }
                valueIndex = chosen;
                onValueChanged.Invoke(valueIndex);
            }
        }
    }
}
