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
        private static readonly System.Reflection.MethodInfo MEMBERWISE_CLONE = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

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

        /// <summary>
        /// A new instance of the action, made by its constructor (so what the constructor builds,
        /// such as a state machine over the instance, is the copy's own), with the settings of
        /// this one: its public properties and fields, as the domain's data sets them, each named
        /// value a copy of its own (an action may change its own, as IncrementUseCount does).
        /// </summary>
        internal GoapAtomAction Copy()
        {
            System.Type type = GetType();
            var copy = (GoapAtomAction)System.Activator.CreateInstance(type, true);
            foreach (System.Reflection.PropertyInfo property in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (property.CanRead && property.CanWrite && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    object value = property.GetValue(this);
                    property.SetValue(copy, value is NamedVariable named ? MEMBERWISE_CLONE.Invoke(named, null) : value);
                }
            }
            foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(copy, field.GetValue(this));
                }
            }
            return copy;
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
