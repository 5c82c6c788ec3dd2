using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A bar filled to its value's share of the most it can show, coloured from its low colour
    /// when empty to its high colour when full.
    /// </summary>
    public class ColoredValueBar : MonoBehaviour
    {
        [SerializeField]
        private Image fill;

        [SerializeField]
        private Color lowColor = Color.red;

        [SerializeField]
        private Color highColor = Color.green;

        private float value;

        public float MaxValue { get; set; } = 100f;

        public float Value
        {
            get => value;
            set
            {
                this.value = value;
                float ratio = Mathf.Clamp01(value / MaxValue);
                fill.transform.localScale = new Vector3(ratio, 1f, 1f);
                fill.color = Color.Lerp(lowColor, highColor, ratio);
            }
        }
    }
}
