using Common.Query;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    /// <summary>
    /// Answers "GetEventSystem" with the scene's event system beside it, which tells whether the
    /// pointer is over the interface.
    /// </summary>
    public class EventSystemResolver : MonoBehaviour
    {
        private void Awake()
        {
            EventSystem eventSystem = GetComponent<EventSystem>();
            QuerySystem.RegisterResolver("GetEventSystem", request => eventSystem);
        }
    }
}
