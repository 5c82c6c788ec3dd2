using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A subject's average exam score, as a share from 0 to 1 shown in percent beside its name.
    /// </summary>
    public class OverallStudentSubjectDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Text valueLabel;

        public float NormalizedValue { get; set; }

        public void UpdateDisplay(string subjectName)
        {
            nameLabel.text = subjectName;
            valueLabel.text = Mathf.RoundToInt(NormalizedValue * 100) + "%";
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
