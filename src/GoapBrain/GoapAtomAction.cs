using Common;
using UnityEngine;

namespace GoapBrain
{
    /// <summary>
    /// One step of an action's work, run frame by frame by the agent whose plan holds the action:
    /// Start once, then Update on each later frame while it answers INPROGRESS. Each agent runs
    /// its own copy of the domain's atom action.
    /// </summary>
    public abstract class GoapAtomAction
    {
        public virtual GoapResult Start(GoapAgent agent)
        {
            return GoapResult.SUCCESS;
        }

        /// <summary>
        /// An atom action that Start leaves in progress is done on its next update, unless it
        /// says otherwise.
        /// </summary>
        public virtual GoapResult Update(GoapAgent agent)
        {
            return GoapResult.SUCCESS;
        }

        /// <summary>
        /// Called on each atom action that the plan has started when the plan fails.
        /// </summary>
        public virtual void OnFail(GoapAgent agent)
        {
        }

        /// <summary>
        /// Called on each atom action of an action that has started when the action ends: done,
        /// failed, or dropped for a new plan.
        /// </summary>
        public virtual void OnActionOwnerFinished(GoapAgent agent)
        {
        }

        internal GoapAtomAction Copy()
        {
            return (GoapAtomAction)MemberwiseClone();
        }
    }

    /// <summary>
    /// An atom action that works on a component of its agent's object, found when it first
    /// starts.
    /// </summary>
    public abstract class ComponentAction<T> : GoapAtomAction where T : Component
    {
        protected T CachedComponent { get; private set; }

        public override GoapResult Start(GoapAgent agent)
        {
            if (CachedComponent == null)
            {
                CachedComponent = agent.GetRequiredComponent<T>();
            }
            return base.Start(agent);
        }
    }

    /// <summary>
    /// An action on a component that the agent's object may lack: CachedComponent is then null.
    /// </summary>
    public abstract class OptionalComponentAction<T> : GoapAtomAction where T : Component
    {
        protected T CachedComponent { get; private set; }

        public override GoapResult Start(GoapAgent agent)
        {
            if (CachedComponent == null)
            {
                CachedComponent = agent.GetComponent<T>();
            }
            return base.Start(agent);
        }
    }
}
