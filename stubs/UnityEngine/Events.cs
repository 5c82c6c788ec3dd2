// Stand-in for the Unity engine's UnityEvent. Persistent listeners are what a scene binds
// (target object and member name); Instantiate points them at the clone, as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<(Object target, string member, object[] argument)> persistent = new List<(Object, string, object[])>();

        /// <summary>Binds a member of a scene object, as the editor does.</summary>
        public void AddPersistentListener(Object target, string member) => persistent.Add((target, member, null));

        /// <summary>
        /// Binds a method of a scene object with the fixed argument that the editor sets for it (an
        /// int, a string, ...), in place of the event's own.
        /// </summary>
        public void AddPersistentListener(Object target, string member, object argument) => persistent.Add((target, member, new[] { argument }));

        internal void CopyPersistentFrom(UnityEventBase source, Func<Object, Object> remap)
        {
            foreach (var (target, member, argument) in source.persistent)
            {
                // An argument that is an object of the copied hierarchy is the copy's, as the
                // engine remaps it.
                persistent.Add((remap(target), member, argument == null ? null : Array.ConvertAll(argument, value => value is Object obj ? remap(obj) : value)));
            }
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var (target, member, argument) in persistent.ToArray())
            {
                if (!target)
                {
                    continue;
                }
                object[] args = argument ?? eventArgs;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type type = target.GetType();
                PropertyInfo property = args.Length == 1 ? type.GetProperty(member, flags) : null;
                if (property != null)
                {
                    property.SetValue(target, args[0]);
                    continue;
                }
                MethodInfo method = null;
                foreach (var m in type.GetMethods(flags))
                {
                    if (m.Name == member && m.GetParameters().Length <= args.Length)
                    {
                        method = m;
                        if (m.GetParameters().Length == args.Length)
                        {
                            break;
                        }
                    }
                }
                if (method == null)
                {
                    throw new MissingMethodException(type.Name, member);
                }
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void RemoveListener(UnityAction call) => listeners -= call;
        public void RemoveAllListeners() => listeners = null;

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            listeners?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void RemoveListener(UnityAction<T0> call) => listeners -= call;
        public void RemoveAllListeners() => listeners = null;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            listeners?.Invoke(arg0);
        }
    }
}
