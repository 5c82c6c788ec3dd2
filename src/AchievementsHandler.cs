using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's achievements; the scene sets whether they can be earned.
    /// </summary>
    public class AchievementsHandler : AcademiaComponent
    {
        [SerializeField]
        private bool achievementsEnabled;

        public bool IsAchievementsEnabled => achievementsEnabled;
    }
}
