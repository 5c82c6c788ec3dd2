using Common;
using UnityEngine;

namespace UtilityBrain
{
    /// <summary>
    /// A consideration that reads a component of its subject, which the subject must have.
    /// </summary>
    public abstract class ComponentConsideration<T> : Consideration where T : Component
    {
        protected T Component { get; private set; }

        public override void ComputeUtilities(GameObject subject, Option option)
        {
            base.ComputeUtilities(subject, option);
            Component = subject.GetRequiredComponent<T>();
        }
    }
}
