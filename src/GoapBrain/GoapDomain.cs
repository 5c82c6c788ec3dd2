using System.Collections.Generic;
using Common;

namespace GoapBrain
{
    /// <summary>
    /// What the agents of one kind can do: their actions, with the preconditions, effects and atom
    /// actions of each, and the resolvers that tell the conditions of their world. Conditions are
    /// named; a condition that no resolver tells is false until an action's effect makes it true.
    /// Agents share their domain and run their own copies of its atom actions and resolvers.
    /// </summary>
    public class GoapDomain
    {
        private readonly Dictionary<string, ConditionId> conditionIds = new Dictionary<string, ConditionId>();
        private readonly List<GoapAction> actions = new List<GoapAction>();
        private readonly Dictionary<ConditionId, ConditionResolver> resolvers = new Dictionary<ConditionId, ConditionResolver>();

        internal IReadOnlyList<GoapAction> Actions => actions;

        internal IReadOnlyDictionary<ConditionId, ConditionResolver> Resolvers => resolvers;

        /// <summary>
        /// The id of the named condition; a new name gets the next number.
        /// </summary>
        public ConditionId GetConditionId(string conditionName)
        {
            Assertion.AssertNotEmpty(conditionName, "Condition name");
            if (!conditionIds.TryGetValue(conditionName, out ConditionId id))
            {
                id = new ConditionId(conditionIds.Count);
                conditionIds[conditionName] = id;
            }
            return id;
        }

        public void AddConditionResolver(string conditionName, ConditionResolver resolver)
        {
            ConditionId id = GetConditionId(conditionName);
            Assertion.Assert(!resolvers.ContainsKey(id), "The condition " + conditionName + " has a resolver already");
            resolvers[id] = resolver;
        }

        /// <summary>
        /// A new action of the domain, to be given its preconditions, effects and atom actions.
        /// </summary>
        public GoapAction AddAction(string name)
        {
            var action = new GoapAction(this, name);
            actions.Add(action);
            return action;
        }
    }

    /// <summary>
    /// An action of a domain: a plan may take it when its preconditions hold, and once it is done
    /// its effects hold. Each action is one step of a plan. Its atom actions run in their order.
    /// </summary>
    public class GoapAction
    {
        private readonly GoapDomain domain;
        private readonly List<KeyValuePair<ConditionId, bool>> preconditions = new List<KeyValuePair<ConditionId, bool>>();
        private readonly List<KeyValuePair<ConditionId, bool>> effects = new List<KeyValuePair<ConditionId, bool>>();
        private readonly List<GoapAtomAction> atomActions = new List<GoapAtomAction>();

        internal GoapAction(GoapDomain domain, string name)
        {
            this.domain = domain;
            Name = name;
        }

        public string Name { get; }

        internal IReadOnlyList<KeyValuePair<ConditionId, bool>> Preconditions => preconditions;

        internal IReadOnlyList<KeyValuePair<ConditionId, bool>> Effects => effects;

        internal IReadOnlyList<GoapAtomAction> AtomActions => atomActions;

        public GoapAction AddPrecondition(string conditionName, bool value)
        {
            preconditions.Add(new KeyValuePair<ConditionId, bool>(domain.GetConditionId(conditionName), value));
            return this;
        }

        public GoapAction AddEffect(string conditionName, bool value)
        {
            effects.Add(new KeyValuePair<ConditionId, bool>(domain.GetConditionId(conditionName), value));
            return this;
        }

        public GoapAction AddAtomAction(GoapAtomAction atomAction)
        {
            Assertion.AssertNotNull(atomAction, "Atom action");
            atomActions.Add(atomAction);
            return this;
        }
    }
}
