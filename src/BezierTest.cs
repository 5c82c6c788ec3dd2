/*
 * Moves the agent along a cubic Bezier curve through the four assigned transforms, taking the
 * curve parameter from a countdown timer's ratio each frame and restarting the timer whenever it
 * elapses, so the motion loops.
 */
using UnityEngine;

namespace Game {
  public class BezierTest : MonoBehaviour {
    [SerializeField]
    private float duration = 1f;
    [SerializeField]
    private Transform t1;
    [SerializeField]
    private Transform t2;
    [SerializeField]
    private Transform t3;
    [SerializeField]
    private Transform t4;
    [SerializeField]
    private Transform agent;

    private CountdownTimer timer;

    private void Awake() {
      Common.Assertion.AssertNotNull(t1);
      Common.Assertion.AssertNotNull(t2);
      Common.Assertion.AssertNotNull(t3);
      Common.Assertion.AssertNotNull(agent);
      timer = new CountdownTimer(duration);
    }

    private void Update() {
      timer.Update();
      // On the frame the timer runs out, the agent is placed at parameter 1 before the reset, so
      // each loop ends at the curve's end and not at a partial ratio.
      if (timer.HasElapsed()) {
        UpdatePosition(1f);
        timer.Reset();
      } else {
        UpdatePosition(timer.GetRatio());
      }
    }

    private void UpdatePosition(float t) {
      // The control points are read on every call, so moving them in the scene reshapes the path
      // while it runs.
      agent.position = Common.Bezier.Cubic(t1.position, t2.position, t3.position, t4.position, t);
    }
  }
}
