/*
 * Holds coroutine and delegate experiments: Update creates a Count iterator each frame and passes
 * it to a method that does nothing with it, then passes a lambda that is created on first use and
 * kept in a field.
 */
using System;
using CommonEcs;
using MEC;
using UnityEngine;

namespace Game {
  public class MecTest : MonoBehaviour {
    private Action<int> cachedProcess;

    private void Awake() {
    }

    private System.Collections.IEnumerator DefaultCoroutine() {
      while (true) {
        StartCoroutine(Count(1));
        yield return null;
      }
    }

    private System.Collections.Generic.IEnumerator<float> MecCoroutine() {
      while (true) {
        Timing.RunCoroutine(Count(1));
        yield return Timing.WaitForOneFrame;
      }
    }

    private System.Collections.Generic.IEnumerator<float> Count(int max) {
      yield return Timing.WaitForOneFrame;
    }

    private void AcceptCoroutine(System.Collections.Generic.IEnumerator<float> coroutine) {
    }

    private void Update() {
      AcceptCoroutine(Count(1));

      // The lambda is built only once, so every later frame passes the same delegate instance.
      if (cachedProcess == null) {
        cachedProcess = (x) => {};
      }
      Process(cachedProcess);
    }

    private void Process(Action<int> somedelegate) {

    }
  }
}
