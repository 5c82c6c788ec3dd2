/*
 * Fills a list with twenty structs holding (1,1) through (20,20); each left mouse click removes
 * the first entry and logs the rest, or reports that the list is empty.
 */
using Common;
using UnityEngine;

namespace Game {
  public class StructListTest : MonoBehaviour {
    private struct IntVector {
      public int x;
      public int y;
    }

    private readonly SimpleList<IntVector> entries = new SimpleList<IntVector>();

    private void Awake() {
      for (int i = 0; i < 20; i++) {
        IntVector vector;
        vector.x = i + 1;
        vector.y = i + 1;
        entries.Add(vector);
      }
    }

    private void Remove() {
      // The empty check keeps RemoveAt(0) from running on an empty list.
      if (entries.Count == 0) {
        Debug.Log("No more entries");
        return;
      }
      entries.RemoveAt(0);
      Debug.Log("Remain:");
      for (int i = 0; i < entries.Count; i++) {
        IntVector vector = entries[i];
        Debug.Log(vector.x.ToString() + ", " + vector.y.ToString());
      }
    }

    private void Update() {
      if (Input.GetMouseButtonDown(0)) {
        Remove();
      }
    }
  }
}
