using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The lock over a control that a research opens: shown, with the research's name, while the
    /// research (researchId, set by the scene) is locked.
    /// </summary>
    public class ResearchLockUi : MonoBehaviour
    {
        [SerializeField]
        private string researchId;

        [SerializeField]
        private GameObject lockView;

        [SerializeField]
        private Text researchLabel;

        public void InitLabels()
        {
            researchLabel.text = LocalizationCenter.GetTranslation("Research/" + researchId);
            lockView.SetActive(ResearchUtils.IsLocked(researchId));
        }
    }
}
