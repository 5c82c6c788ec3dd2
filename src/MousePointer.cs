/*
 * Swaps the hardware cursor among textures set in the inspector, each looked up by string id.
 * Awake fills the lookup map, shows the "Normal" cursor, and then registers handlers through a
 * sibling SignalIntegrityHandler. Through those handlers, signals can switch the cursor to any id
 * or back to normal.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    internal class MousePointer : AcademiaComponent
    {
        [SerializeField] private MousePointerData[] pointers;

        private readonly Dictionary<string, MousePointerData> pointerMap = new Dictionary<string, MousePointerData>();

        public const string NORMAL = "Normal";
        public const string INTERACTABLE = "Interactable";

        private SignalIntegrityHandler signalIntegrity;

        private void Awake()
        {
            for (int i = 0; i < pointers.Length; i++)
            {
                // A repeated id overwrites the earlier entry, so the last one in the array wins.
                pointerMap[pointers[i].Id] = pointers[i];
            }

            // This runs after the map is filled, because the lookup needs the "Normal" entry to be
            // present.
            SetCursor(NORMAL);

            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.CHANGE_POINTER, ChangePointer);
            AddChangeToNormalSignal(GameSignals.CHANGE_POINTER_TO_NORMAL);
        }

        private void AddChangeToNormalSignal(Signal signal)
        {
            signalIntegrity.Add(signal, ChangeToNormal);
        }

        private void SetCursor(string pointerId)
        {
            // The Dictionary indexer throws KeyNotFoundException for an id that no configured
            // entry has.
            MousePointerData pointer = pointerMap[pointerId];
            Cursor.SetCursor(pointer.Texture, pointer.Hotspot, CursorMode.Auto);
        }

        private void ChangePointer(ISignalParameters parameters)
        {
            // The id comes in under the "ID" parameter; `as` turns a non-string value into null.
            string pointerId = parameters.GetParameter("ID") as string;
            SetCursor(pointerId);
        }

        private void ChangeToNormal(ISignalParameters parameters)
        {
            SetCursor(NORMAL);
        }
    }

    [System.Serializable]
    internal class MousePointerData
    {
        [SerializeField] private string id;
        [SerializeField] private Texture2D texture;
        [SerializeField] private Vector2 hotspot = new Vector2(0, 0);

        public string Id => id;
        public Texture2D Texture => texture;
        public Vector2 Hotspot => hotspot;
    }
}
