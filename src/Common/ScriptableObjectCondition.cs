using UnityEngine;

namespace Common
{
    /// <summary>
    /// A condition authored as a data asset, checked against an optional parameter.
    /// </summary>
    public abstract class ScriptableObjectCondition : ScriptableObject
    {
        public abstract bool IsMet(object parameter);
    }
}
