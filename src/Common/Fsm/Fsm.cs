/*
 * Keeps named states, each holding its actions and its event-to-state transitions, and one current
 * state. Start enters a first state; after that, SendEvent and the actions' own events move the
 * machine by looking the event up in the current state's transitions. Every change of state runs
 * OnExit on each action of the state being left, then OnEnter on each action of the new state.
 * Update calls OnUpdate on the current state's actions in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common.Fsm
{
    /// <summary>
    /// A finite state machine: states hold actions, and events move it along the transitions of
    /// the current state. An action may send an event from OnEnter; the rest of that state's
    /// actions are then skipped.
    /// </summary>
    public class Fsm
    {
        private readonly string name;
        private readonly bool logTransitions;
        /// <summary>
        /// Keyed by state name; AddState asserts that a name is not added twice.
        /// </summary>
        private readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        private FsmState currentState;

        public Fsm(string name, bool logTransitions = false)
        {
            this.name = name;
            this.logTransitions = logTransitions;
        }

        public string Name => name;

        public FsmState AddState(string stateName)
        {
            Assertion.Assert(!states.ContainsKey(stateName), "Duplicate state " + stateName);
            var state = new FsmState(stateName, this);
            states[stateName] = state;
            return state;
        }

        public void Start(string stateName)
        {
            Assertion.Assert(states.ContainsKey(stateName), "Unknown state " + stateName);
            // Calling Start while the machine is running first runs the current state's exits, as
            // any transition does.
            ChangeToState(states[stateName]);
        }

        public FsmState GetCurrentState()
        {
            return currentState;
        }

        /// <summary>
        /// An event that arrives before the machine is started has no state to act on, and is
        /// ignored.
        /// </summary>
        public void SendEvent(string eventId)
        {
            if (currentState == null)
            {
                return;
            }
            // Only the current state's transitions are searched. An unknown event logs a warning
            // and leaves the state unchanged.
            FsmState next = currentState.GetTransition(eventId);
            if (next == null)
            {
                Debug.LogWarning($"{name}: state {currentState.GetName()} has no transition for event {eventId}");
                return;
            }
            ChangeToState(next);
        }

        private void ChangeToState(FsmState state)
        {
            if (currentState != null)
            {
                // Every exit runs while currentState still points at the state being left.
                foreach (FsmAction action in currentState.GetActions())
                {
                    action.OnExit();
                }
            }
            if (logTransitions)
            {
                // On the first Start, currentState is null, so the log shows an empty source name.
                Debug.Log($"{name}: {currentState?.GetName()} -> {state.GetName()}");
            }
            // Set before any OnEnter runs, so an event sent from OnEnter is looked up in the new
            // state's transitions.
            currentState = state;
            foreach (FsmAction action in state.GetActions())
            {
                action.OnEnter();
                if (currentState != state)
                {
                    // An action sent an event that already left this state.
                    return;
                }
            }
        }

        public void Update()
        {
            if (currentState == null)
            {
                return;
            }
            // Kept so that a state change made by an action can be detected; the left state's
            // remaining actions then miss their update for this frame.
            FsmState state = currentState;
            foreach (FsmAction action in state.GetActions())
            {
                action.OnUpdate();
                if (currentState != state)
                {
                    return;
                }
            }
        }
    }

    public class FsmState
    {
        private readonly string name;
        private readonly Fsm owner;
        private readonly List<FsmAction> actions = new List<FsmAction>();
        private readonly Dictionary<string, FsmState> transitions = new Dictionary<string, FsmState>();

        public FsmState(string name, Fsm owner)
        {
            this.name = name;
            this.owner = owner;
        }

        public string GetName()
        {
            return name;
        }

        public void AddAction(FsmAction action)
        {
            actions.Add(action);
        }

        public IReadOnlyList<FsmAction> GetActions()
        {
            return actions;
        }

        public void AddTransition(string eventId, FsmState destination)
        {
            // A second transition for the same event replaces the first.
            transitions[eventId] = destination;
        }

        public FsmState GetTransition(string eventId)
        {
            // Null when the event has no transition; Fsm.SendEvent then warns.
            return transitions.TryGetValue(eventId, out FsmState state) ? state : null;
        }

        /// <summary>
        /// Sends the event to the machine that owns this state.
        /// </summary>
        public void SendEvent(string eventId)
        {
            owner.SendEvent(eventId);
        }
    }
}
