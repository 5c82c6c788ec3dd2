namespace Common
{
    /// <summary>
    /// What a state of an Ssm does while it is current. Actions are made from authored class data,
    /// so each has a parameterless constructor and takes its values through named properties;
    /// subclasses override only what they need.
    /// </summary>
    public abstract class SsmAction
    {
        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }
}
