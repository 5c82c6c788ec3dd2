using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// Makes instances of its prefabs by name. A requested instance is active; an instance that
/// its SwarmItem recycles is kept and handed out again by the next request for its prefab.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] prefabs;

    private readonly Dictionary<string, Stack<GameObject>> recycled = new Dictionary<string, Stack<GameObject>>();
    private readonly HashSet<GameObject> active = new HashSet<GameObject>();

    public GameObject Request(string prefabName)
    {
        if (recycled.TryGetValue(prefabName, out Stack<GameObject> stack) && stack.Count > 0)
        {
            GameObject reused = stack.Pop();
            reused.SetActive(true);
            active.Add(reused);
            return reused;
        }

        foreach (GameObject prefab in prefabs)
        {
            if (prefab.name == prefabName)
            {
                GameObject instance = Instantiate(prefab, transform);
                instance.name = prefabName;
                SwarmItem item = instance.GetComponent<SwarmItem>();
                if (item != null)
                {
                    item.Owner = this;
                    item.PrefabName = prefabName;
                }
                instance.SetActive(true);
                active.Add(instance);
                return instance;
            }
        }
        Assertion.Assert(false, "No prefab named " + prefabName);
        return null;
    }

    /// <summary>
    /// An instance placed at the position with the rotation.
    /// </summary>
    public GameObject Request(string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject instance = Request(prefabName);
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        return instance;
    }

    /// <summary>
    /// Takes back every instance it has handed out that is not back yet.
    /// </summary>
    public void KillAllActiveItems()
    {
        foreach (GameObject instance in new List<GameObject>(active))
        {
            Recycle(instance);
        }
    }

    internal void Recycle(GameObject instance)
    {
        active.Remove(instance);
        instance.SetActive(false);
        instance.transform.SetParent(transform);
        string prefabName = instance.GetComponent<SwarmItem>()?.PrefabName ?? instance.name;
        if (!recycled.TryGetValue(prefabName, out Stack<GameObject> stack))
        {
            stack = new Stack<GameObject>();
            recycled[prefabName] = stack;
        }
        stack.Push(instance);
    }
}
