using UnityEngine;

namespace Game
{
    /// <summary>
    /// A quad the size of one tile, drawn in a colour.
    /// </summary>
    public class TileQuad : MonoBehaviour
    {
        public Color Color { get; set; } = Color.white;
    }
}
