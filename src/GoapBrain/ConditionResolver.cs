using Common;
using UnityEngine;

namespace GoapBrain
{
    /// <summary>
    /// Tells the planner the value of one condition of its agent's world. It is asked at most once
    /// for each plan, and only when the plan needs the condition. Each agent has its own copy of
    /// the domain's resolver.
    /// </summary>
    public abstract class ConditionResolver
    {
        protected abstract bool Resolve(GoapAgent agent);

        internal bool ResolveFor(GoapAgent agent)
        {
            return Resolve(agent);
        }

        internal ConditionResolver Copy()
        {
            return (ConditionResolver)MemberwiseClone();
        }
    }

    /// <summary>
    /// A resolver that reads a component of its agent's object, found when it first resolves.
    /// </summary>
    public abstract class ComponentConditionResolver<T> : ConditionResolver where T : Component
    {
        protected T CachedComponent { get; private set; }

        /// <summary>
        /// Finds the component; true when the agent's object has it, which it must.
        /// </summary>
        protected override bool Resolve(GoapAgent agent)
        {
            if (CachedComponent == null)
            {
                CachedComponent = agent.GetRequiredComponent<T>();
            }
            return CachedComponent != null;
        }
    }
}
