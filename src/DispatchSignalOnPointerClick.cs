/*
 * Forwards pointer clicks on this object to a game signal chosen by name in the inspector; Awake
 * looks the signal up once. When a Selectable is assigned, clicks are ignored while it is
 * non-interactable or inactive in the hierarchy. With no Selectable assigned, every click
 * dispatches.
 */
namespace Game
{
    using Common;
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class DispatchSignalOnPointerClick : AcademiaComponent, IPointerClickHandler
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

        public void OnPointerClick(PointerEventData eventData)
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
