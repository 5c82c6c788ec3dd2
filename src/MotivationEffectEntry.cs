using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A line of the student profile's motivation list: an effect on the student's motivation.
    /// </summary>
    public class MotivationEffectEntry : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        public void SetText(string text)
        {
            label.text = text;
        }
    }
}
