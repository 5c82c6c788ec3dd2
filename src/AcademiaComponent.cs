using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base of the game's components.
    /// </summary>
    public abstract class AcademiaComponent : MonoBehaviour
    {
    }
}
