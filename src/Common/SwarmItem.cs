using UnityEngine;
using Common;

/// <summary>
/// Marks an instance that goes back to the PrefabManager that made it, to be handed out again.
/// </summary>
public class SwarmItem : MonoBehaviour
{
    internal PrefabManager Owner { get; set; }

    /// <summary>
    /// The prefab it was made from, so that it goes back to that prefab's instances even when its
    /// object has been renamed.
    /// </summary>
    internal string PrefabName { get; set; }

    public void Recycle()
    {
        Assertion.AssertNotNull(Owner, "SwarmItem without a PrefabManager");
        Owner.Recycle(gameObject);
    }
}
