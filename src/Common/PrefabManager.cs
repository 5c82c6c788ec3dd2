using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Makes instances of its prefabs by name. A requested instance is active. An instance with a
    /// SwarmItem comes back here when it is recycled, and serves the next request of its prefab.
    /// </summary>
    public class PrefabManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] prefabs;

        private readonly Dictionary<string, Stack<GameObject>> recycled = new Dictionary<string, Stack<GameObject>>();

        public GameObject Request(string prefabName)
        {
            if (recycled.TryGetValue(prefabName, out Stack<GameObject> free) && free.Count > 0)
            {
                GameObject reused = free.Pop();
                reused.SetActive(true);
                return reused;
            }
            foreach (GameObject prefab in prefabs)
            {
                if (prefab.name == prefabName)
                {
                    GameObject instance = Instantiate(prefab, transform);
                    instance.name = prefabName;
                    SwarmItem swarm = instance.GetComponent<SwarmItem>();
                    if (swarm != null)
                    {
                        swarm.manager = this;
                    }
                    instance.SetActive(true);
                    return instance;
                }
            }
            Assertion.Assert(false, "No prefab named " + prefabName);
            return null;
        }

        internal void Recycle(GameObject instance)
        {
            instance.SetActive(false);
            instance.transform.SetParent(transform, false);
            if (!recycled.TryGetValue(instance.name, out Stack<GameObject> free))
            {
                free = new Stack<GameObject>();
                recycled[instance.name] = free;
            }
            free.Push(instance);
        }
    }
}
