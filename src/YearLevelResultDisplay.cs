using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A year level's (or the school's) exam results: how many passed, failed and left.
    /// </summary>
    public class YearLevelResultDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text passedLabel;

        [SerializeField]
        private Text failedLabel;

        [SerializeField]
        private Text leftLabel;

        public void UpdateDisplay(int passed, int failed, int left)
        {
            passedLabel.text = passed.ToString();
            failedLabel.text = failed.ToString();
            leftLabel.text = left.ToString();
        }
    }
}
