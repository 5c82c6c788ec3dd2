/*
 * Broadcasts a pointer-behaviour change that carries the inspector-set input mode whenever Execute
 * is called; Awake asserts that the mode was filled in.
 */
using Common;
using UnityEngine;

namespace Game
{
    public class PointerBehaviourChanger : AcademiaComponent
    {
        [SerializeField] private string inputMode;

        private void Awake()
        {
            Assertion.AssertNotEmpty(inputMode);
        }

        public void Execute()
        {
            var signal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            signal.ClearParameters();
            signal.AddParameter("InputMode", inputMode);
            signal.Dispatch();
        }
    }
}
