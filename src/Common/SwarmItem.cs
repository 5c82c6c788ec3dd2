using UnityEngine;

namespace Common
{
    /// <summary>
    /// Marks an instance that a PrefabManager makes: Recycle hides it and gives it back to that
    /// manager instead of destroying it.
    /// </summary>
    public class SwarmItem : MonoBehaviour
    {
        internal PrefabManager manager;

        public void Recycle()
        {
            manager.Recycle(gameObject);
        }
    }
}
