/*
 * Dispatches a game signal, chosen by name in the inspector, when the pointer enters this object;
 * Awake looks the signal up once. When a Selectable is assigned, the signal is skipped while it is
 * non-interactable or inactive in the hierarchy. Without one, every enter dispatches.
 */
namespace Game
{
    using Common;
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class DispatchSignalOnPointerEnter : AcademiaComponent, IPointerEnterHandler
    {
        [SerializeField]
        private string signalName;

        /// <summary>
        /// Optional; leaving it null skips the interactable and active checks.
        /// </summary>
        [SerializeField]
        private Selectable uiElement;

        private Signal signal;

        private void Awake()
        {
            Assertion.AssertNotEmpty(this.signalName);
            this.signal = GameSignals.GetSignal(this.signalName);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (this.uiElement != null)
            {
                var gameObject = this.uiElement.gameObject;
                if (!this.uiElement.interactable || !gameObject.activeInHierarchy)
                {
                    return;
                }
            }

            this.signal.Dispatch();
        }
    }
}
