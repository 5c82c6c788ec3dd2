using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a kind of object is, read from BaseGame/Data/Objects.xml.
    /// </summary>
    public class TileItemStaticData
    {
        public const string FILE = "BaseGame/Data/Objects.xml";

        private static readonly Dictionary<string, TileItemStaticData> ALL = new Dictionary<string, TileItemStaticData>();
        private static string loadedFrom;

        private TileItemStaticData(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// The tile layer that the object stands in, such as "Structures" for walls.
        /// </summary>
        public string Layer { get; private set; }

        /// <summary>
        /// What one such object costs per day in electricity and in water, before modifiers.
        /// </summary>
        public int BaseElectricityCost { get; private set; }

        public int BaseWaterCost { get; private set; }

        /// <summary>
        /// Whether the object closes a room off from the outside, as walls do.
        /// </summary>
        public bool CanSatisfyIndoor { get; private set; }

        /// <summary>
        /// Null for an id that the data does not name.
        /// </summary>
        public static TileItemStaticData Resolve(string id)
        {
            string path = Path.Combine(Application.streamingAssetsPath, FILE);
            if (loadedFrom != path)
            {
                ALL.Clear();
                var document = new XmlDocument();
                document.Load(path);
                foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Item"))
                {
                    string itemId = element.GetAttribute("id");
                    ALL[itemId] = new TileItemStaticData(itemId)
                    {
                        Layer = element.GetAttribute("layer"),
                        BaseElectricityCost = ReadInt(element, "electricityCost"),
                        BaseWaterCost = ReadInt(element, "waterCost"),
                        CanSatisfyIndoor = element.GetAttribute("canSatisfyIndoor") == "true",
                    };
                }
                loadedFrom = path;
            }
            return ALL.TryGetValue(id, out TileItemStaticData data) ? data : null;
        }

        /// <summary>
        /// Zero when the attribute is missing.
        /// </summary>
        private static int ReadInt(XmlElement element, string attribute)
        {
            string value = element.GetAttribute(attribute);
            return value.Length == 0 ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
