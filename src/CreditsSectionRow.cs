/*
 * Section header row showing a section's icon and translated title; it keeps the section so
 * UpdateLabel can retranslate the title after a language change.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CreditsSectionRow : MonoBehaviour
    {
        [SerializeField]
        public Image icon;

        [SerializeField]
        public Text label;

        private CreditsSection section;

        private void Awake()
        {
            Assertion.AssertNotNull(icon);
            Assertion.AssertNotNull(label);
        }

        public void Init(CreditsSection section)
        {
            this.section = section;
            icon.sprite = section.Icon;
            UpdateLabel();
        }

        /// <summary>
        /// Needs Init to have run first, since the section is only set there.
        /// </summary>
        public void UpdateLabel()
        {
            label.text = LocalizationCenter.GetTranslation(section.LabelTermId);
        }
    }
}
