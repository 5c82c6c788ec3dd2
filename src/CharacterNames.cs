/*
 * Loads the name lists once, on the first pick, then picks at random. Each pick calls Load first,
 * and Load returns at once while the path it last read is unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The names that generated characters (staff, teachers) are given, read from
    /// BaseGame/Data/CharacterNames.xml in the streaming assets the first time one is picked:
    /// first names by gender, and last names.
    /// </summary>
    public static class CharacterNames
    {
        public const string FILE = "BaseGame/Data/CharacterNames.xml";

        private static readonly Dictionary<string, List<string>> firstNames = new Dictionary<string, List<string>>();
        private static readonly List<string> lastNames = new List<string>();
        private static string loadedFrom;

        public static string PickFirstName(Gender gender)
        {
            Load();
            // The gender's Id must equal some FirstName element's gender attribute in the file.
            Assertion.Assert(firstNames.ContainsKey(gender.Id), "No first names for " + gender.Id);
            return Pick(firstNames[gender.Id]);
        }

        public static string PickLastName()
        {
            Load();
            return Pick(lastNames);
        }

        private static string Pick(List<string> names)
        {
            // The int form of Random.Range leaves out its upper bound, so a list of 3 names yields
            // index 0, 1 or 2.
            return names[Random.Range(0, names.Count)];
        }

        private static void Load()
        {
            string path = Path.Combine(Application.streamingAssetsPath, FILE);
            if (loadedFrom == path)
            {
                return;
            }
            // Emptied first so that reading the file again does not add its names a second time.
            firstNames.Clear();
            lastNames.Clear();
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("FirstName"))
            {
                string gender = element.GetAttribute("gender");
                // FirstName elements with the same gender share one list.
                if (!firstNames.TryGetValue(gender, out List<string> names))
                {
                    names = new List<string>();
                    firstNames[gender] = names;
                }
                names.Add(element.InnerText);
            }
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("LastName"))
            {
                lastNames.Add(element.InnerText);
            }
            // Set only after both lists are read, so a load that throws is tried again on the next
            // pick.
            loadedFrom = path;
        }
    }
}
