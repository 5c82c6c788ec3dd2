using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A sequential state machine: its states run one after another in the order they were added.
    /// It begins before its first state; Next leaves the current state and enters the following
    /// one, running their actions.
    /// </summary>
    public class Ssm
    {
        private readonly string name;
        private readonly List<SsmState> states = new List<SsmState>();

        /// <summary>
        /// The state before the first one, which has no actions.
        /// </summary>
        private readonly SsmState entry;

        private int currentIndex = -1;

        public Ssm(string name)
        {
            this.name = name;
            entry = new SsmState(name + ".Entry");
        }

        /// <summary>
        /// The entry state until Next first runs.
        /// </summary>
        public SsmState Current => currentIndex < 0 ? entry : states[currentIndex];

        /// <summary>
        /// Whether a state follows the current one.
        /// </summary>
        public bool HasMore => currentIndex + 1 < states.Count;

        public SsmState AddState(string stateId)
        {
            var state = new SsmState(stateId);
            states.Add(state);
            return state;
        }

        /// <summary>
        /// Goes back before the first state, leaving the current one.
        /// </summary>
        public void Start()
        {
            Current.Exit();
            currentIndex = -1;
        }

        public void Next()
        {
            Current.Exit();
            currentIndex++;
            Debug.Log(name + ": " + Current.Id);
            Current.Enter();
        }

        public void Update()
        {
            Current.Update();
        }
    }

    /// <summary>
    /// One state of an Ssm: its actions are entered, updated and exited in the order they were
    /// added.
    /// </summary>
    public class SsmState
    {
        private readonly List<SsmAction> actions = new List<SsmAction>();

        public SsmState(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public void AddAction(SsmAction action)
        {
            actions.Add(action);
        }

        internal void Enter()
        {
            foreach (SsmAction action in actions)
            {
                action.OnEnter();
            }
        }

        internal void Update()
        {
            foreach (SsmAction action in actions)
            {
                action.OnUpdate();
            }
        }

        internal void Exit()
        {
            foreach (SsmAction action in actions)
            {
                action.OnExit();
            }
        }
    }
}
