using UnityEngine;

namespace Game
{
    /// <summary>
    /// A line drawn through world positions, such as the preview of a route's leg.
    /// </summary>
    public class RouteLineView : MonoBehaviour
    {
        private Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] newPositions)
        {
            positions = newPositions;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
