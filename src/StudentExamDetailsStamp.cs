using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The stamp over an exam's details, such as "Passed": its text, in one of the stamp's
    /// colours, or hidden.
    /// </summary>
    public class StudentExamDetailsStamp : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        /// <summary>The stamp's colours, picked by index.</summary>
        [SerializeField]
        private Color[] colors = new Color[0];

        public void UpdateDisplay(string text, int colorIndex)
        {
            Assertion.Assert(0 <= colorIndex && colorIndex < colors.Length, "No stamp colour " + colorIndex);
            label.text = text;
            label.color = colors[colorIndex];
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
