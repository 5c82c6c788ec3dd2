using Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Defines the selected character display.
    /// </summary>
    public class SelectedCharacterDisplay : AcademiaComponent
    {
        /// <summary>
        /// Name Label.
        /// </summary>
        [SerializeField]
        private Text contentFitterNameLabel;

        /// <summary>
        /// Name label that displays the name of the selected character.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI nameLabel;

        /// <summary>
        /// Status label used for content fitting.
        /// </summary>
        [SerializeField]
        private Text contentFitterStatusLabel;

        /// <summary>
        /// Status label that displays the action of the selected character.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI statusLabel;

        /// <summary>
        /// Triggered on awake.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(contentFitterNameLabel);
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(contentFitterStatusLabel);
            Assertion.AssertNotNull(statusLabel);
        }

        /// <summary>
        /// Updates the displayed character.
        /// </summary>
        public void UpdateDisplay(Character character)
        {
            // Each Text copy is kept in sync with its TextMeshPro label, so their layout sizes
            // match the visible text.
            contentFitterNameLabel.text = character.LocalizedName;
            nameLabel.text = character.LocalizedName;

            // If there is no action, both status labels are emptied, so the previous character's
            // status is not left showing.
            if (string.IsNullOrEmpty(character.ActionDescription))
            {
                contentFitterStatusLabel.text = "";
                statusLabel.text = "";
                return;
            }

            // Action keys are looked up under the "Actions/" prefix.
            string translation =
                LocalizationCenter.GetTranslation
                (
                    "Actions/" + character.ActionDescription
                );

            contentFitterStatusLabel.text = translation;
            statusLabel.text = translation;
        }
    }
}
