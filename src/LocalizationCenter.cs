using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Translations of the loaded language: English (BaseGame/Data/Languages/EnglishMaster.xml),
    /// with the terms of every language file loaded since put over it. A term without a
    /// translation reads as its own id. It is the game's (namespace Game): its files name it
    /// without a using.
    /// </summary>
    public static class LocalizationCenter
    {
        public const string ENGLISH_MASTER = "BaseGame/Data/Languages/EnglishMaster.xml";

        /// <summary>How many parameters ({0} to {9}) a term's text may use.</summary>
        private const int MAX_PARAMETERS = 10;

        private static readonly object[] FORMAT_CHECK_PARAMETERS = new object[MAX_PARAMETERS];
        private static readonly Dictionary<string, string> terms = new Dictionary<string, string>();

        public static string GetTranslation(string termId)
        {
            LoadEnglish();
            return terms.TryGetValue(termId, out string translation) ? translation : termId;
        }

        /// <summary>The term's text as the language file has it, or its id without one.</summary>
        public static string GetRawTranslation(string termId)
        {
            return GetTranslation(termId);
        }

        public static bool HasTranslation(string termId)
        {
            LoadEnglish();
            return terms.ContainsKey(termId);
        }

        /// <summary>
        /// Puts the terms of a language file over the loaded ones. Returns the ids of the terms
        /// whose text is not a valid format, such as "{ 0}" or a lone brace.
        /// </summary>
        public static List<string> Load(string xmlPath)
        {
            LoadEnglish();
            return Read(xmlPath);
        }

        private static void LoadEnglish()
        {
            if (terms.Count == 0)
            {
                Read(Path.Combine(Application.streamingAssetsPath, ENGLISH_MASTER));
            }
        }

        private static List<string> Read(string xmlPath)
        {
            var document = new XmlDocument();
            document.Load(xmlPath);
            var termsWithErrors = new List<string>();
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Term"))
            {
                string termId = element.GetAttribute("id");
                terms[termId] = element.InnerText;
                try
                {
                    string.Format(element.InnerText, FORMAT_CHECK_PARAMETERS);
                }
                catch (FormatException)
                {
                    termsWithErrors.Add(termId);
                }
            }
            return termsWithErrors;
        }
    }
}
