using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Asks for an effect by the name of its prefab.
    /// </summary>
    public readonly struct RequestVisualEffect
    {
        public readonly string prefabName;

        public RequestVisualEffect(string prefabName)
        {
            this.prefabName = prefabName;
        }
    }

    /// <summary>
    /// Hands out the world's effects from its pool, by prefab name.
    /// </summary>
    public class VisualEffectsManager : MonoBehaviour
    {
        public static readonly Query<RequestVisualEffect, VisualEffect> REQUEST_VISUAL_EFFECT = new Query<RequestVisualEffect, VisualEffect>();

        [SerializeField]
        private PrefabManager pool;

        private void Awake()
        {
            Assertion.AssertNotNull(pool);
            REQUEST_VISUAL_EFFECT.RegisterProvider(request => pool.Request(request.prefabName).GetComponent<VisualEffect>());
        }
    }
}
