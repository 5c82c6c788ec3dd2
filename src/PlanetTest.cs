/*
 * Declares an empty component with no fields or behaviour.
 */
using Common;
using UnityEngine;

namespace Game {
  public class PlanetTest : MonoBehaviour {
  }
}
