/*
 * Static-batches the meshes under the target GameObject once in Awake.
 */
using UnityEngine;

namespace Game {
  public class StaticBatchingTest : MonoBehaviour {
    [SerializeField]
    private GameObject target;

    private void Awake() {
      Common.Assertion.AssertNotNull(target);
      StaticBatchingUtility.Combine(target);
    }
  }
}
