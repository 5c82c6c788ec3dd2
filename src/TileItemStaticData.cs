using System.Collections.Generic;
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

        private TileItemStaticData(string id, string tileLayer)
        {
            Id = id;
            TileLayer = tileLayer;
        }

        public string Id { get; }

        /// <summary>
        /// The layer of a tile that the item stands on, such as "Objects" or "Floor".
        /// </summary>
        public string TileLayer { get; }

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
                    ALL[itemId] = new TileItemStaticData(itemId, element.GetAttribute("layer"));
                }
                loadedFrom = path;
            }
            return ALL.TryGetValue(id, out TileItemStaticData data) ? data : null;
        }
    }
}
