using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A student's learning in one subject: the subject's name and a bar of its learning points.
    /// </summary>
    public class SubjectBarDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text subjectLabel;

        [SerializeField]
        private ColoredValueBar bar;

        public void Init(SubjectLearningData data)
        {
            subjectLabel.text = LocalizationCenter.GetTranslation(data.Subject);
            bar.Value = data.Points;
        }
    }
}
