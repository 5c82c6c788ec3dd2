/*
 * Switches the pointer style for a UI element. Hovering or selecting it dispatches CHANGE_POINTER
 * with the configured pointer ID; leaving or deselecting it dispatches "Normal". Both paths share
 * DispatchSignal, which clears the shared signal's parameters before setting "ID".
 */
namespace Game
{
    using Common;
    using UnityEngine;
    using UnityEngine.EventSystems;

    internal class ChangePointerEventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Set in the inspector; Awake asserts that it is not empty.
        /// </summary>
        [SerializeField]
        private string pointerId = "Interactable";

        private void Awake()
        {
            Assertion.AssertNotEmpty(this.pointerId);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.DispatchSignal(this.pointerId);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.DispatchSignal("Normal");
        }

        public void OnSelect(BaseEventData eventData)
        {
            this.DispatchSignal(this.pointerId);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            this.DispatchSignal("Normal");
        }

        private void DispatchSignal(string id)
        {
            var changePointer = GameSignals.CHANGE_POINTER;
            // Clearing first keeps a stale "ID" from an earlier dispatch out of this one.
            changePointer.ClearParameters();
            changePointer.AddParameter("ID", id);
            changePointer.Dispatch();
        }
    }
}
