using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Authored data for an instance of a class: the class's full name and the named values that
    /// set its properties of the same names.
    /// </summary>
    [Serializable]
    public class ClassData
    {
        [SerializeField]
        private string className;

        [SerializeField]
        private List<NamedVariable> variables;

        public ClassData(string className, params NamedVariable[] variables)
        {
            this.className = className;
            this.variables = new List<NamedVariable>(variables);
        }

        public string ClassName => className;

        public IReadOnlyList<NamedVariable> Variables => variables;
    }

    public static class TypeUtils
    {
        /// <summary>
        /// Makes an instance of the data's class and sets each of its properties that a named
        /// value of the data names.
        /// </summary>
        public static T Instantiate<T>(ClassData data) where T : class
        {
            Type type = ResolveType(data.ClassName);
            Assertion.AssertNotNull(type, "Unknown class " + data.ClassName);
            var instance = (T)Activator.CreateInstance(type);
            foreach (NamedVariable variable in data.Variables)
            {
                var property = type.GetProperty(variable.Name);
                Assertion.AssertNotNull(property, data.ClassName + " has no property " + variable.Name);
                property.SetValue(instance, variable);
            }
            return instance;
        }

        private static Type ResolveType(string className)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
