using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a kind of object is, read from BaseGame/Data/Objects.xml: the tile layer it stands on,
    /// whether it is a task (an object waiting to be built) and its size in tiles (1 by 1 unless
    /// the data says otherwise).
    /// </summary>
    public class TileItemStaticData
    {
        public const string FILE = "BaseGame/Data/Objects.xml";

        private static readonly Dictionary<string, TileItemStaticData> ALL = new Dictionary<string, TileItemStaticData>();
        private static string loadedFrom;

        private TileItemStaticData(XmlElement element)
        {
            Id = element.GetAttribute("id");
            TileLayer = element.GetAttribute("layer");
            IsTask = element.GetAttribute("task") == "true";
            Width = element.HasAttribute("width") ? int.Parse(element.GetAttribute("width")) : 1;
            Height = element.HasAttribute("height") ? int.Parse(element.GetAttribute("height")) : 1;
            BaseElectricityCost = element.HasAttribute("electricityCost") ? int.Parse(element.GetAttribute("electricityCost")) : 0;
            BaseWaterCost = element.HasAttribute("waterCost") ? int.Parse(element.GetAttribute("waterCost")) : 0;
            CanSatisfyIndoor = element.GetAttribute("canSatisfyIndoor") == "true";
        }

        public string Id { get; }

        /// <summary>The id doubles as the term of the object's name.</summary>
        public string LocalizedName => LocalizationCenter.GetTranslation(Id);

        /// <summary>
        /// The layer of a tile that the item stands on, such as "Objects" or "Floor".
        /// </summary>
        public string TileLayer { get; }

        public bool IsTask { get; }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// What one such object costs per day in electricity and in water, before modifiers.
        /// </summary>
        public int BaseElectricityCost { get; }

        public int BaseWaterCost { get; }

        /// <summary>
        /// Whether the object closes a room off from the outside, as walls do.
        /// </summary>
        public bool CanSatisfyIndoor { get; }

        /// <summary>
        /// Null for an id that the data does not name.
        /// </summary>
        public static TileItemStaticData Resolve(string id)
        {
            Load();
            return ALL.TryGetValue(id, out TileItemStaticData data) ? data : null;
        }

        /// <summary>
        /// Every kind of object that the data names.
        /// </summary>
        public static IEnumerable<TileItemStaticData> All
        {
            get
            {
                Load();
                return ALL.Values;
            }
        }

        private static void Load()
        {
            string path = Path.Combine(Application.streamingAssetsPath, FILE);
            if (loadedFrom != path)
            {
                ALL.Clear();
                var document = new XmlDocument();
                document.Load(path);
                foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Item"))
                {
                    var itemData = new TileItemStaticData(element);
                    ALL[itemData.Id] = itemData;
                }
                loadedFrom = path;
            }
        }
    }
}
