using UnityEngine;

namespace Common
{
    /// <summary>
    /// Makes instances of its prefabs by name. A requested instance is active.
    /// </summary>
    public class PrefabManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] prefabs;

        public GameObject Request(string prefabName)
        {
            foreach (GameObject prefab in prefabs)
            {
                if (prefab.name == prefabName)
                {
                    GameObject instance = Instantiate(prefab, transform);
                    instance.name = prefabName;
                    instance.SetActive(true);
                    return instance;
                }
            }
            Assertion.Assert(false, "No prefab named " + prefabName);
            return null;
        }
    }
}
