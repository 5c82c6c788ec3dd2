using UnityEngine;

namespace Game
{
    /// <summary>
    /// A quad the size of one tile, drawn in a colour; its mesh, once made, is centred on its
    /// object and carries two sets of UVs.
    /// </summary>
    public class TileQuad : MonoBehaviour
    {
        public Color Color { get; set; } = Color.white;

        public Mesh Mesh { get; private set; }

        public void CreateMesh(float width, float height)
        {
            float x = width * 0.5f;
            float y = height * 0.5f;
            Mesh = new Mesh
            {
                vertices = new[] { new Vector3(-x, -y), new Vector3(-x, y), new Vector3(x, y), new Vector3(x, -y) },
                triangles = new[] { 0, 1, 2, 2, 3, 0 }
            };
        }

        public void SetUvs(Vector2[] uvs)
        {
            Mesh.uv = uvs;
        }

        public void SetUvs2(Vector2[] uvs)
        {
            Mesh.uv2 = uvs;
        }
    }
}
