// Stand-in for the RTC runtime developer console: finds [Command] methods on the types that its
// provider gives, parses a typed line (alias, then int, float, bool or string arguments, a
// string quoted when it holds spaces) and calls the method; it answers on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using RTC.Base;
using RTC.Interface;
using UnityEngine;

namespace RTC.Base
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public string Alias { get; set; }
        public string Description { get; set; }
        public string Usage { get; set; }
    }
}

namespace RTC.Interface
{
    public interface ITypesProvider
    {
        Type[] GetTypes();
    }
}

namespace RTC.Core.Extension
{
    public static class TypeExtensions
    {
        public static T[] ToOneItemArray<T>(this T item) => new[] { item };
    }
}

namespace RTC.Core
{
    public class RTConsole : MonoBehaviour
    {
        private static RTConsole instance;

        public static RTConsole Instance => instance ? instance : instance = new GameObject("RTConsole").AddComponent<RTConsole>();

        /// <summary>Where the commands come from; every loaded type when nothing set it.</summary>
        public ITypesProvider Types { get; set; }

        private void Awake()
        {
            instance = this;
        }

        public void Execute(string line)
        {
            List<string> tokens = Tokenize(line);
            if (tokens.Count == 0)
            {
                return;
            }
            MethodInfo method = Find(tokens[0], out CommandAttribute command);
            if (method == null)
            {
                Debug.Log($"Unknown command: {tokens[0]}");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            var args = new object[parameters.Length];
            if (tokens.Count - 1 != parameters.Length || !TryParse(tokens, parameters, args))
            {
                Debug.Log($"Usage: {command.Usage}");
                return;
            }
            try
            {
                method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private MethodInfo Find(string alias, out CommandAttribute command)
        {
            foreach (Type type in Types?.GetTypes() ?? AllTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    command = method.GetCustomAttribute<CommandAttribute>();
                    if (command != null && string.Equals(command.Alias, alias, StringComparison.OrdinalIgnoreCase))
                    {
                        return method;
                    }
                }
            }
            command = null;
            return null;
        }

        private static IEnumerable<Type> AllTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    yield return type;
                }
            }
        }

        private static bool TryParse(List<string> tokens, ParameterInfo[] parameters, object[] args)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                string token = tokens[i + 1];
                Type type = parameters[i].ParameterType;
                if (type == typeof(string))
                {
                    args[i] = token;
                }
                else if (type == typeof(int) && int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out int intValue))
                {
                    args[i] = intValue;
                }
                else if (type == typeof(float) && float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out float floatValue))
                {
                    args[i] = floatValue;
                }
                else if (type == typeof(bool) && bool.TryParse(token, out bool boolValue))
                {
                    args[i] = boolValue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private static List<string> Tokenize(string line)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            bool hasToken = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    hasToken = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (hasToken)
                    {
                        tokens.Add(current.ToString());
                        current.Clear();
                        hasToken = false;
                    }
                }
                else
                {
                    current.Append(c);
                    hasToken = true;
                }
            }
            if (hasToken)
            {
                tokens.Add(current.ToString());
            }
            return tokens;
        }
    }
}
