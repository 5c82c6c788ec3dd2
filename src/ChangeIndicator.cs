using UnityEngine;

namespace Game
{
    /// <summary>
    /// An arrow that shows whether a value goes up or down.
    /// </summary>
    public class ChangeIndicator : MonoBehaviour
    {
        [SerializeField]
        private GameObject increasingArrow;

        [SerializeField]
        private GameObject decreasingArrow;

        public void UpdateDisplay(bool increasing)
        {
            increasingArrow.SetActive(increasing);
            decreasingArrow.SetActive(!increasing);
        }
    }
}
