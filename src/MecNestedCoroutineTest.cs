/*
 * Exercises nested coroutines on the MEC Timing scheduler: from Awake a loop runs while the
 * application plays, each pass starting a coroutine that builds multiplierA times multiplierB by
 * adding one per frame in child coroutines, waiting for each child to finish before starting the
 * next, then logging the total.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace Game {
  public class MecNestedCoroutineTest : MonoBehaviour {
    [SerializeField]
    private int multiplierA = 10;
    [SerializeField]
    private int multiplierB = 10;
    private int total;
    private static readonly char[] SUB_CHAPTERS = new char[] { 'a', 'b', 'c', 'd', 'e', 'f', 'd'};

    private void Awake() {
      Timing.RunCoroutine(InfiniteCoroutine());
    }

    /// <summary>
    /// Logs chapters 0 to 9, each followed by its sub chapters at one per frame, and waits for all
    /// of them before the next chapter.
    /// </summary>
    private IEnumerator<float> Major() {
      for (int i = 0; i < 10; i++) {
        Debug.Log("Chapter " + i.ToString());
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Minor(i)));
      }
    }

    private IEnumerator<float> Minor(int chapter) {
      for (int i = 0; i < SUB_CHAPTERS.Length; i++) {
        Debug.Log(string.Format("Sub Chapter: {0}{1}", chapter, SUB_CHAPTERS[i]));
        yield return 0f;
      }
    }

    /// <summary>
    /// With both multipliers at 10, ten AddOneXTimes children run one after another, each adding
    /// one per frame ten times, so total ends at 100.
    /// </summary>
    private IEnumerator<float> MultiplyInMultipleFrames(int x, int y) {
      // total is a field shared with the children, which only increment it, so it is reset here at
      // the start of each run.
      total = 0;
      for (int i = 0; i < y; i++) {
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(AddOneXTimes(x)));
      }
      Debug.Log("Total: " + total.ToString());
    }

    private IEnumerator<float> AddOneXTimes(int x) {
      for (int i = 0; i < x; i++) {
        total++;
        yield return 0f;
      }
    }

    private IEnumerator<float> InfiniteCoroutine() {
      while (Application.isPlaying) {
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(MultiplyInMultipleFrames(multiplierA, multiplierB)));
        Debug.Log(total);
      }
    }
  }
}
