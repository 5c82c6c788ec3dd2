using System;

namespace Common
{
    /// <summary>
    /// Files a data class under a group, e.g. "Game.Funds", for the editor that picks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
