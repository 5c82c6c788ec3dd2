/*
 * Asset holding the ordered credits sections that the credits screen builds its rows from.
 */
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Game/CreditsData")]
    public class CreditsData : ScriptableObject
    {
        [SerializeField]
        private CreditsSection[] sections;

        public CreditsSection[] Sections
        {
            get
            {
                return sections;
            }
        }
    }
}
