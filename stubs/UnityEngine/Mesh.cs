// Stand-in for the Unity engine's meshes: a mesh keeps its vertices, UVs and triangles, and a mesh
// filter holds the mesh of its object. Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();

        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();

        public Vector2[] uv2 { get; set; } = Array.Empty<Vector2>();

        public int[] triangles { get; set; } = Array.Empty<int>();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
