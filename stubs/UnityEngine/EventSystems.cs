// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the pointer and
// selection handler interfaces, ExecuteEvents, which hands a pointer event to the handlers on an
// object as the engine does for the object under the pointer, and the EventSystem, which tells
// whether the pointer is over such an object. Nothing is raycast: the host names the object.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The scene's event system. The pointer is over the UI while the object that the host names
    /// as the one under it (hoveredObject) is active.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject hoveredObject { get; set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return hoveredObject != null && hoveredObject.activeInHierarchy;
        }
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<in T>(T handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (handler, data) => handler.OnPointerEnter((PointerEventData)data);

        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (handler, data) => handler.OnPointerExit((PointerEventData)data);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (handler, data) => handler.OnPointerClick((PointerEventData)data);

        /// <summary>
        /// Calls the function on every active and enabled component of the target that handles T;
        /// false when none does.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            foreach (Component component in target.components.ToArray())
            {
                if (component is T handler && component is Behaviour behaviour && behaviour.isActiveAndEnabled)
                {
                    functor(handler, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }
}
