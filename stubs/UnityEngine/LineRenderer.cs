// Stand-in for the engine's LineRenderer: nothing is drawn; the line keeps its colours, sorting
// order and points so that the game's code can set them and they can be read back.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public int sortingOrder { get; set; }

        /// <summary>Setting it keeps the first points and adds zero points or drops the last ones.</summary>
        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        /// <summary>Sets the first points, as many as both the array and the count hold.</summary>
        public void SetPositions(Vector3[] newPositions)
        {
            System.Array.Copy(newPositions, positions, System.Math.Min(newPositions.Length, positions.Length));
        }

        public Vector3 GetPosition(int index) => positions[index];
    }
}
