using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Translations of the loaded language, English (BaseGame/Data/Languages/EnglishMaster.xml)
    /// until another is loaded. A term without a translation reads as its own id.
    /// </summary>
    public static class LocalizationCenter
    {
        public const string ENGLISH_MASTER = "BaseGame/Data/Languages/EnglishMaster.xml";

        private static readonly Dictionary<string, string> terms = new Dictionary<string, string>();
        private static string loadedFrom;

        public static string GetTranslation(string termId)
        {
            if (loadedFrom == null)
            {
                Load(Path.Combine(Application.streamingAssetsPath, ENGLISH_MASTER));
            }
            return terms.TryGetValue(termId, out string translation) ? translation : termId;
        }

        public static void Load(string xmlPath)
        {
            terms.Clear();
            var document = new XmlDocument();
            document.Load(xmlPath);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Term"))
            {
                terms[element.GetAttribute("id")] = element.InnerText;
            }
            loadedFrom = xmlPath;
        }
    }

    /// <summary>
    /// A translated text with numbered parameters ({0}, {1}, ...).
    /// </summary>
    public class LocalizedFormattedText
    {
        private readonly string termId;
        private readonly object[] parameters;

        public LocalizedFormattedText(string termId, int parameterCount)
        {
            this.termId = termId;
            parameters = new object[parameterCount];
        }

        public void SetParameter(int index, string value)
        {
            parameters[index] = value;
        }

        public string ToString(params string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                parameters[i] = values[i];
            }
            return Format();
        }

        public override string ToString()
        {
            return Format();
        }

        private string Format()
        {
            return string.Format(LocalizationCenter.GetTranslation(termId), parameters);
        }
    }
}
