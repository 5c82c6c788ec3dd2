/*
 * Holds the inspector-editable colors used while linking zones. Being serializable lets one
 * component expose a single set, which is shared by the strategies and their selectors.
 */
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class ZoneLinkColors
    {
        public Color subjectZoneColor = new Color32(0, 141, 106, 255);
        public Color irrelevantZoneColor = new Color32(191, 212, 255, 255);
        /// <summary>
        /// Used both for subject zones awaiting selection and for assignment zones that are not
        /// linked.
        /// </summary>
        public Color unlinkedZoneColor = new Color32(130, 162, 218, 255);
        public Color linkedZoneColor = new Color32(0, 204, 134, 255);
        public Color highlightAddColor = new Color32(151, 216, 205, 255);
        public Color highlightRemoveColor = new Color32(255, 126, 0, 255);
        public Color clickAddColor = new Color32(37, 241, 104, 255);
        public Color clickRemoveColor = new Color32(255, 168, 0, 255);
    }
}
