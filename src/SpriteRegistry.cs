/*
 * Adds this GameObject to the assigned sprite manager once in Awake, passing fixed numeric and
 * vector arguments, and keeps the returned Unify.Sprite in a field.
 */
using Common;
using UnityEngine;
using Unify;

namespace Game {
  public class SpriteRegistry : MonoBehaviour {
    [SerializeField]
    private SpriteManager spriteManager;

    private Unify.Sprite sprite;

    private void Awake() {
      Common.Assertion.AssertNotNull(spriteManager);
      sprite = spriteManager.AddSprite(gameObject, 0.2f, 0.2f, new Vector2(0f,
          0f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f),
          VectorUtils.ZERO, false);
    }
  }
}
