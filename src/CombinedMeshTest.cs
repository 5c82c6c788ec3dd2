/*
 * At start, builds a full-size and a half-size quad, gives them UV sets, registers both meshes
 * with one combined mesh and builds it; afterwards the up and down arrow keys swap the half quad's
 * UVs inside the combined mesh through the handle kept from registration.
 */
using UnityEngine;

namespace Game {
  public class CombinedMeshTest : MonoBehaviour {
    [SerializeField]
    private Common.CombinedMesh combinedMesh;
    [SerializeField]
    private TileQuad oneQuad;
    [SerializeField]
    private TileQuad halfQuad;
    [SerializeField]
    private Vector2[] bodyUvs;
    [SerializeField]
    private Vector2[] face1Uvs;
    [SerializeField]
    private Vector2[] face2Uvs;
    [SerializeField]
    private Vector2[] hairUvs;

    private Common.MeshPartHandle oneHandle;
    private Common.MeshPartHandle halfHandle;

    void Awake() {
      Common.Assertion.AssertNotNull(combinedMesh);
      Common.Assertion.AssertNotNull(oneQuad);
      Common.Assertion.AssertNotNull(halfQuad);
    }

	  void Start() {
      Combine();
    }

    public void Combine() {
      // Each quad's mesh and UVs are set before Add, so the mesh handed to the combined mesh
      // already carries them.
      oneQuad.CreateMesh(1f, 1f);
      oneQuad.SetUvs(bodyUvs);
      halfQuad.CreateMesh(0.5f, 0.5f);
      halfQuad.SetUvs(face1Uvs);
      halfQuad.SetUvs2(hairUvs);
      // The returned handles address each quad's part in the combined mesh; Update relies on
      // halfHandle, which Start sets before the first Update.
      oneHandle = combinedMesh.Add(oneQuad.transform, oneQuad.Mesh);
      halfHandle = combinedMesh.Add(halfQuad.transform, halfQuad.Mesh);
      combinedMesh.Build();
      Debug.Log("Combined");
    }

    void Update() {
      if (Input.GetKeyDown(KeyCode.UpArrow)) {
        combinedMesh.SetUvs(halfHandle, face2Uvs);
        Debug.Log("Up");
      }
	    if (Input.GetKeyDown(KeyCode.DownArrow)) {
        combinedMesh.SetUvs(halfHandle, face1Uvs);
        Debug.Log("Down");
      }
    }
  }
}
