/*
 * Shows the nodes of a run announced by START_JPE: each PROCESSED_NODE signal spawns an indicator
 * prefab at its tile's cell centre, and each start signal destroys and forgets all indicators left
 * from the run before.
 */
using Common.Signal;
using UnityEngine;

namespace Game {
  internal class JpeTestHelper : MonoBehaviour {
    [SerializeField]
    private GameObject indicatorPrefab;
    private Common.SimpleList<GameObject> indicators = new Common.SimpleList<GameObject>();

    private void Awake() {
      Common.Assertion.AssertNotNull(indicatorPrefab);
      GameSignals.START_JPE.AddListener(OnStartJpe);
      GameSignals.PROCESSED_NODE.AddListener(OnProcessedNode);
    }

    /// <summary>
    /// Listeners are removed on destroy so the signals do not call back into a destroyed object.
    /// </summary>
    private void OnDestroy() {
      GameSignals.START_JPE.RemoveListener(OnStartJpe);
      GameSignals.PROCESSED_NODE.RemoveListener(OnProcessedNode);
    }

    private void OnStartJpe(ISignalParameters parameters) {
      for (int i = 0; i < indicators.Count; i++) {
        Destroy(indicators[i]);
      }
      indicators.Clear();
    }

    private void OnProcessedNode(ISignalParameters parameters) {
      // The signal must carry a Tile under the key "Tile"; any other value makes the cast yield
      // null.
      Tile tile = parameters.GetParameter("Tile") as Tile;
      GameObject indicator = Instantiate(indicatorPrefab, tile.Cell.centerWorldPosition, Quaternion.identity);
      indicators.Add(indicator);
    }
  }
}
