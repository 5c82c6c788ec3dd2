using UnityEngine;
using Common;

/// <summary>
/// Marks an instance that goes back to the PrefabManager that made it, to be handed out again.
/// </summary>
public class SwarmItem : MonoBehaviour
{
    internal PrefabManager Owner { get; set; }

    public void Recycle()
    {
        Assertion.AssertNotNull(Owner, "SwarmItem without a PrefabManager");
        Owner.Recycle(gameObject);
    }
}
