using UnityEngine;

namespace Game
{
    /// <summary>
    /// The object of an object that stands on the lot: where it is drawn, and the tile item at
    /// its lower corner.
    /// </summary>
    public class TileItemView : MonoBehaviour
    {
        public TileItem TileItem { get; set; }

        public Transform CachedTransform => transform;
    }
}
