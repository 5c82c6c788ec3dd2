/*
 * Compares two string literals in Awake and discards the result.
 */
using Common;
using UnityEngine;

namespace Game {
  public class StringTest : MonoBehaviour {
    private void Awake() {
      "A".Equals("B");

    }
  }
}
