/*
 * Checks at startup that separately built ConditionId values with the same number act as one
 * dictionary key for lookup, overwrite and TryGetValue.
 */
using System.Collections.Generic;
using GoapBrain;
using UnityEngine;

namespace Game {
  internal class ConditionIdTest : MonoBehaviour {
    private void Awake() {
      TestDictionary();
    }

    private void TestDictionary() {
      Dictionary<ConditionId, string> dictionary = new Dictionary<ConditionId, string> {
      { new ConditionId(1), "Dog" },
      { new ConditionId(2), "Cat" }
    };
      Common.Assertion.Assert(dictionary[new ConditionId(1)] == "Dog");
      // A fresh instance with number 1 must replace the existing entry and not add a third one,
      // which the next asserts confirm.
      dictionary[new ConditionId(1)] = "Doggy";
      Common.Assertion.Assert(dictionary[new ConditionId(1)] == "Doggy");
      string value = null;
      dictionary.TryGetValue(new ConditionId(1), out value);
      Common.Assertion.Assert(value == "Doggy");
      UnityEngine.Debug.Log("TestDictionary passed!");
    }
  }
}
