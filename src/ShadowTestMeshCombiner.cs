/*
 * At startup, adds each listed mesh filter's mesh with its transform to one combined mesh,
 * deactivates the original objects, and then builds the combined mesh once.
 */
using Common;
using UnityEngine;

namespace Game {
  public class ShadowTestMeshCombiner : MonoBehaviour {
    [SerializeField]
    private Common.CombinedMesh combinedMesh;
    [SerializeField]
    private MeshFilter[] meshes;

    private void Awake() {
      Common.Assertion.AssertNotNull(combinedMesh);
      for (int i = 0; i < meshes.Length; i++) {
        combinedMesh.Add(meshes[i].transform, meshes[i].mesh);
        meshes[i].gameObject.Deactivate();
      }
      combinedMesh.Build();
    }
  }
}
