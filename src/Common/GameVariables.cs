/*
 * Reads tuning values from an XML file under the streaming assets into a map of id to text,
 * loading on the first lookup and again whenever the resolved path changes. Each typed wrapper
 * holds one id and parses the stored text on every read, so only the raw strings are kept.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// The game's tuning values, read by name from BaseGame/Data/GameVariables.xml in the
    /// streaming assets the first time one is asked for.
    /// </summary>
    public static class GameVariables
    {
        public const string FILE = "BaseGame/Data/GameVariables.xml";

        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string loadedFrom;

        public static string Get(string id)
        {
            string path = Path.Combine(Application.streamingAssetsPath, FILE);
            // loadedFrom starts null, so the first call always loads.
            if (loadedFrom != path)
            {
                Load(path);
            }
            Assertion.Assert(values.ContainsKey(id), "Missing game variable " + id);
            return values[id];
        }

        private static void Load(string path)
        {
            values.Clear();
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Variable"))
            {
                // Assigning by index lets a repeated id keep the later element's value instead of
                // throwing.
                values[element.GetAttribute("id")] = element.GetAttribute("value");
            }
            // Set only after parsing succeeds, so a load that throws is tried again on the next
            // Get.
            loadedFrom = path;
        }
    }

    public class IntGameVariable
    {
        private readonly string id;

        public IntGameVariable(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Invariant culture keeps parsing the same on any machine locale.
        /// </summary>
        public int Value => int.Parse(GameVariables.Get(id), CultureInfo.InvariantCulture);
    }

    public class FloatGameVariable
    {
        private readonly string id;

        public FloatGameVariable(string id)
        {
            this.id = id;
        }

        public float Value => float.Parse(GameVariables.Get(id), CultureInfo.InvariantCulture);
    }

    public class BoolGameVariable
    {
        private readonly string id;

        public BoolGameVariable(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// bool.Parse ignores case, so "True" and "false" both work.
        /// </summary>
        public bool Value => bool.Parse(GameVariables.Get(id));
    }

    public class StringGameVariable
    {
        private readonly string id;

        public StringGameVariable(string id)
        {
            this.id = id;
        }

        public string Value => GameVariables.Get(id);
    }
}
