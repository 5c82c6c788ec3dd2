using UnityEngine;

namespace Game
{
    /// <summary>
    /// The school's principal, hired through HIRE_PRINCIPAL.
    /// </summary>
    public class Principal : MonoBehaviour
    {
    }
}
