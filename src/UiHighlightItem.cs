/*
 * Keeps a Highlighted flag that follows the global highlight signals between Register and
 * Unregister. Turn-on and turn-off act only when the signal's id equals this item's Id, while
 * turn-off-all clears it regardless of id.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A UI item that a tutorial can highlight by its id (TURN_ON_UI_HIGHLIGHT,
    /// TURN_OFF_UI_HIGHLIGHT, TURN_OFF_ALL_HIGHLIGHT_ITEMS) while it is registered.
    /// </summary>
    public class UiHighlightItem : MonoBehaviour
    {
        private bool registered;

        public string Id { get; set; }

        public bool Highlighted { get; private set; }

        public void Register()
        {
            // Registering twice would add each listener a second time, so the flag guards it.
            if (registered)
            {
                return;
            }
            registered = true;
            GameSignals.TURN_ON_UI_HIGHLIGHT.AddListener(OnTurnOn);
            GameSignals.TURN_OFF_UI_HIGHLIGHT.AddListener(OnTurnOff);
            GameSignals.TURN_OFF_ALL_HIGHLIGHT_ITEMS.AddListener(OnTurnOffAll);
        }

        public void Unregister()
        {
            if (!registered)
            {
                return;
            }
            registered = false;
            GameSignals.TURN_ON_UI_HIGHLIGHT.RemoveListener(OnTurnOn);
            GameSignals.TURN_OFF_UI_HIGHLIGHT.RemoveListener(OnTurnOff);
            GameSignals.TURN_OFF_ALL_HIGHLIGHT_ITEMS.RemoveListener(OnTurnOffAll);
            // Once it stops listening no turn-off can arrive, so it clears its highlight here.
            Highlighted = false;
        }

        public void ClearId()
        {
            Id = null;
        }

        private void OnDestroy()
        {
            Unregister();
        }

        private void OnTurnOn(UiHighlightParameter parameter)
        {
            // This OR only sets the flag on a match. A signal for another id leaves an existing
            // highlight as it was.
            Highlighted |= parameter.id == Id;
        }

        private void OnTurnOffAll(Common.Signal.ISignalParameters parameters)
        {
            Highlighted = false;
        }

        private void OnTurnOff(UiHighlightParameter parameter)
        {
            // The flag is cleared only when the id matches. For example, turning off "B" leaves
            // item "A" highlighted.
            Highlighted &= parameter.id != Id;
        }
    }
}
