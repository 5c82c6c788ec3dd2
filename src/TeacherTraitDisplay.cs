using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Shows a teacher's trait by its sequence index: its name, or nothing for no trait.
    /// </summary>
    public class TeacherTraitDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text traitLabel;

        private void Awake()
        {
            Assertion.AssertNotNull(traitLabel);
        }

        public void UpdateDisplay(int traitIndex)
        {
            TeacherTrait trait = TeacherTrait.ALL[traitIndex];
            bool hasTrait = trait.TraitType != TeacherTrait.Type.None;
            traitLabel.gameObject.SetActive(hasTrait);
            traitLabel.text = hasTrait ? trait.Name : string.Empty;
        }
    }
}
