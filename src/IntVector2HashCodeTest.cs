/*
 * Checks at startup that a newly built IntVector2 with the same coordinates is found in a hash set
 * holding an equal value.
 */
using System.Collections.Generic;
using Common.Math;
using UnityEngine;

namespace Game {
  public class IntVector2HashCodeTest : MonoBehaviour {
    private void Awake() {
      HashSet<IntVector2> set = new HashSet<IntVector2>();
      set.Add(new IntVector2(1, 2));
      set.Add(new IntVector2(3, 4));
      set.Add(new IntVector2(5, 6));
      Common.Assertion.Assert(set.Contains(new IntVector2(3, 4)));
      Debug.Log("Success!");
    }
  }
}
