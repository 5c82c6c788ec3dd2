/*
 * Fills a string set with "0" to "9" once, then logs every entry each frame by enumerating the set
 * with foreach.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game {
  public class HashSetGarbageTest : MonoBehaviour {
    private HashSet<string> set = new HashSet<string>();

    private void Awake() {
      for (int i = 0; i < 10; i++) {
        set.Add(i.ToString());
      }
    }

    private void Update() {
      foreach (string numString in set) {
        Debug.Log(numString);
      }
    }
  }
}
