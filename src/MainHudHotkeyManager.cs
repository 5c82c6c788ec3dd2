/*
 * Registers a per-frame routine with an InputProcessor. While Q is held, it switches the pointer
 * to the removal mode of whichever toggle group is active: Demolish for building, Dismantle for
 * objects, Erase for layout.
 */
using Common;
using Common.Signal;
using JetBrains.Annotations;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MainHudHotkeyManager : MonoBehaviour
    {
        [SerializeField]
        private InputProcessor inputProcessor;

        [SerializeField]
        private ToggleGroup buildToggleGroup;

        [SerializeField]
        private ToggleGroup objectToggleGroup;

        [SerializeField]
        private ToggleGroup layoutToggleGroup;

        private Vector3 position;

        private void Awake()
        {
            inputProcessor.SetInputProcess(ExecuteUpdate);
        }

        private void ChangeInputMode(string inputMode, string tileItemId)
        {
            // The shared signal is cleared each time, and the input mode and tile item id are both
            // set to the same string.
            Common.Signal.Signal signal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            signal.ClearParameters();
            signal.AddParameter("InputMode", inputMode);
            signal.AddParameter("TileItemId", tileItemId);
            signal.Dispatch();
        }

        private void ExecuteUpdate()
        {
            // GetKey is true on every frame the key stays down, so the mode signal is sent again
            // each frame while Q is held.
            if (!UnityEngine.Input.GetKey(KeyCode.Q))
            {
                return;
            }

            // Groups are checked in a fixed order, and only the first active one counts.
            if (buildToggleGroup.isActiveAndEnabled)
            {
                ChangeInputMode("Demolish", "Demolish");
            }
            else if (objectToggleGroup.isActiveAndEnabled)
            {
                ChangeInputMode("Dismantle", "Dismantle");
            }
            else if(layoutToggleGroup.isActiveAndEnabled)
            {
                ChangeInputMode("Erase", "Erase");
            }
        }
    }
}
