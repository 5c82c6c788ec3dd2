using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// One mesh made of several parts' meshes, so that they are drawn together: Build joins the
    /// parts added so far, each moved by its transform's place relative to this object, into the
    /// mesh of this object's MeshFilter. A part's UVs can then be changed in the joined mesh
    /// through the handle that Add gave.
    /// </summary>
    public class CombinedMesh : MonoBehaviour
    {
        private readonly List<Transform> owners = new List<Transform>();
        private readonly List<Mesh> meshes = new List<Mesh>();
        private int vertexCount;
        private Mesh mesh;

        public MeshPartHandle Add(Transform owner, Mesh partMesh)
        {
            owners.Add(owner);
            meshes.Add(partMesh);
            MeshPartHandle handle = new MeshPartHandle(vertexCount, partMesh.vertices.Length);
            vertexCount += partMesh.vertices.Length;
            return handle;
        }

        public void Build()
        {
            var vertices = new List<Vector3>(vertexCount);
            var uvs = new List<Vector2>(vertexCount);
            var uvs2 = new List<Vector2>(vertexCount);
            var triangles = new List<int>();
            for (int i = 0; i < meshes.Count; i++)
            {
                Mesh part = meshes[i];
                int start = vertices.Count;
                Vector3 offset = owners[i].position - transform.position;
                foreach (Vector3 vertex in part.vertices)
                {
                    vertices.Add(vertex + offset);
                }
                for (int v = 0; v < part.vertices.Length; v++)
                {
                    uvs.Add(v < part.uv.Length ? part.uv[v] : Vector2.zero);
                    uvs2.Add(v < part.uv2.Length ? part.uv2[v] : Vector2.zero);
                }
                foreach (int index in part.triangles)
                {
                    triangles.Add(start + index);
                }
            }

            mesh = new Mesh
            {
                vertices = vertices.ToArray(), uv = uvs.ToArray(), uv2 = uvs2.ToArray(), triangles = triangles.ToArray()
            };
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null)
            {
                filter.mesh = mesh;
            }
        }

        public void SetUvs(MeshPartHandle handle, Vector2[] uvs)
        {
            Vector2[] meshUvs = mesh.uv;
            for (int i = 0; i < handle.vertexCount && i < uvs.Length; i++)
            {
                meshUvs[handle.vertexStart + i] = uvs[i];
            }
            mesh.uv = meshUvs;
        }
    }
}
