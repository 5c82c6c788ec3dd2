using UnityEngine;

namespace Game
{
    /// <summary>
    /// An object's view in the world: it stands at the centre of the object's lowest tile.
    /// </summary>
    public class TileItemView : MonoBehaviour
    {
        public Transform CachedTransform { get; private set; }

        /// <summary>
        /// The object as it stands on its lowest tile.
        /// </summary>
        public TileItem TileItem { get; private set; }

        /// <summary>
        /// A view for the item under the parent; none for an item off the grid.
        /// </summary>
        public static TileItemView Create(TileItem tileItem, Transform parent)
        {
            if (tileItem == null)
            {
                return null;
            }
            var go = new GameObject(tileItem.Data.Id);
            go.transform.SetParent(parent, false);
            TileItemView view = go.AddComponent<TileItemView>();
            view.CachedTransform = go.transform;
            view.TileItem = tileItem;
            go.transform.position = tileItem.Tile.Cell.centerWorldPosition;
            return view;
        }
    }
}
