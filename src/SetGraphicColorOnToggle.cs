/*
 * Recolours a graphic whenever ToggleValue is set: onColor for true, offColor for false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Colours a graphic by a toggle's value.
    /// </summary>
    public class SetGraphicColorOnToggle : MonoBehaviour
    {
        [SerializeField]
        private Graphic graphic;

        [SerializeField]
        private Color onColor = Color.white;

        [SerializeField]
        private Color offColor = Color.white;

        public bool ToggleValue
        {
            // There is no getter, and both colours default to white.
            set { graphic.color = value ? onColor : offColor; }
        }
    }
}
