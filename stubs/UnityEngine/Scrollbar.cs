// Stand-in for the engine's UI scrollbar: it keeps its value, from 0 (bottom) to 1 (top).
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        private float m_Value;

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp01(value);
        }
    }
}
