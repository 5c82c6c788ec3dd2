/*
 * Locks a UI item while it is registered, so that its Selectable on the same object is not
 * interactable. It follows four global signals: lock and unlock act only when the signal's id
 * equals this item's Id, and lock-all and unlock-all apply regardless of id. Each change goes
 * through SetLocked, which keeps Locked and the selectable in step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A UI item that a tutorial can lock by its id (LOCK_UI_ITEM, UNLOCK_UI_ITEM, LOCK_ALL_ITEMS,
    /// UNLOCK_ALL_ITEMS) while it is registered: a locked item's selectable is not interactable.
    /// </summary>
    public class UiLockItem : MonoBehaviour
    {
        private bool registered;

        public string Id { get; set; }

        public bool Locked { get; private set; }

        public void Register()
        {
            if (registered)
            {
                return;
            }
            // The flag keeps a second Register call from adding each listener twice, since
            // Unregister removes each one only once.
            registered = true;
            GameSignals.LOCK_UI_ITEM.AddListener(OnLock);
            GameSignals.UNLOCK_UI_ITEM.AddListener(OnUnlock);
            GameSignals.LOCK_ALL_ITEMS.AddListener(OnLockAll);
            GameSignals.UNLOCK_ALL_ITEMS.AddListener(OnUnlockAll);
        }

        public void Unregister()
        {
            if (!registered)
            {
                return;
            }
            registered = false;
            GameSignals.LOCK_UI_ITEM.RemoveListener(OnLock);
            GameSignals.UNLOCK_UI_ITEM.RemoveListener(OnUnlock);
            GameSignals.LOCK_ALL_ITEMS.RemoveListener(OnLockAll);
            GameSignals.UNLOCK_ALL_ITEMS.RemoveListener(OnUnlockAll);
            // An item that stops listening could never get an unlock, so it is left interactable.
            SetLocked(false);
        }

        public void ClearId()
        {
            Id = null;
        }

        private void OnDestroy()
        {
            Unregister();
        }

        private void OnLock(UiLockingParameter parameter)
        {
            if (parameter.id == Id)
            {
                SetLocked(true);
            }
        }

        private void OnUnlock(UiLockingParameter parameter)
        {
            if (parameter.id == Id)
            {
                SetLocked(false);
            }
        }

        private void OnLockAll(Common.Signal.ISignalParameters parameters)
        {
            SetLocked(true);
        }

        private void OnUnlockAll(Common.Signal.ISignalParameters parameters)
        {
            SetLocked(false);
        }

        private void SetLocked(bool locked)
        {
            Locked = locked;
            // The selectable is looked up on every change. Without one, only the Locked flag
            // changes.
            Selectable selectable = GetComponent<Selectable>();
            if (selectable != null)
            {
                selectable.interactable = !locked;
            }
        }
    }
}
