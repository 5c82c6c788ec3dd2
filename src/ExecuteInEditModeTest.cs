/*
 * Logs Application.isPlaying from Awake, which the attribute also runs in edit mode.
 */
using UnityEngine;

namespace Game {
  [ExecuteInEditMode]
  public class ExecuteInEditModeTest : MonoBehaviour {
    void Awake() {
      Debug.Log(string.Format("ExecuteInEditModeTest.Awake(): {0}", Application.isPlaying));
    }
  }
}
