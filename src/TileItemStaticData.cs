using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a kind of object is, read from BaseGame/Data/Objects.xml: the tile layer it stands on,
    /// whether it is a task (an object waiting to be built by workers) and its size in tiles (1 by
    /// 1 unless the data says otherwise), every tile of which it occupies. Its price is what the
    /// building tools pay for one. Any other attribute is a property of the item: the item that a
    /// task builds ("BuildItem"), its sprite for each orientation ("SpriteDown", ...), the sprite's
    /// offset in tiles for an orientation ("OffsetDown": "0 0.5") and the signal that a drag of it
    /// dispatches as its size changes ("DragSignal").
    /// </summary>
    public class TileItemStaticData
    {
        public const string FILE = "BaseGame/Data/Objects.xml";

        private static readonly Dictionary<string, TileItemStaticData> ALL = new Dictionary<string, TileItemStaticData>();
        private static string loadedFrom;

        private readonly XmlElement element;

        private TileItemStaticData(XmlElement element)
        {
            this.element = element;
            Id = element.GetAttribute("id");
            TileLayer = element.GetAttribute("layer");
            WorkerTask = element.GetAttribute("task") == "true";
            Width = element.HasAttribute("width") ? int.Parse(element.GetAttribute("width")) : 1;
            Height = element.HasAttribute("height") ? int.Parse(element.GetAttribute("height")) : 1;
            BaseElectricityCost = element.HasAttribute("electricityCost") ? int.Parse(element.GetAttribute("electricityCost")) : 0;
            BaseWaterCost = element.HasAttribute("waterCost") ? int.Parse(element.GetAttribute("waterCost")) : 0;
            CanSatisfyIndoor = element.GetAttribute("canSatisfyIndoor") == "true";
            Price = element.HasAttribute("price") ? int.Parse(element.GetAttribute("price")) : 0;
            Durability = element.HasAttribute("durability") ? int.Parse(element.GetAttribute("durability")) : 0;
            Layout = new TileItemLayout();
            Layout.Resize(Width, Height);
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    Layout.SetFlagValue(x, y, TileItemLayout.OCCUPY_FLAG);
                }
            }
        }

        public string Id { get; }

        /// <summary>The id doubles as the term of the object's name.</summary>
        public string LocalizedName => LocalizationCenter.GetTranslation(Id);

        /// <summary>
        /// The layer of a tile that the item stands on, such as "Objects" or "Floor".
        /// </summary>
        public string TileLayer { get; }

        public bool WorkerTask { get; }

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
        /// What one costs before the scenario's modifier; 0 for an item that is free.
        /// </summary>
        public int Price { get; }

        public bool HasPrice => Price > 0;

        /// <summary>
        /// How much wear a new one can take before it breaks; 0 for a kind that does not break.
        /// </summary>
        public int Durability { get; }

        /// <summary>
        /// The tiles it covers facing down, each flagged as occupied.
        /// </summary>
        public TileItemLayout Layout { get; }

        /// <summary>
        /// Where the sprite hangs from, as a fraction of its size: the "Pivot" property ("0.5 0"),
        /// its centre when the data gives none.
        /// </summary>
        public Vector2 Pivot => ParseVector(GetProperty("Pivot"), new Vector2(0.5f, 0.5f));

        /// <summary>
        /// The signal that a drag of the item dispatches as its size changes; null for none.
        /// </summary>
        public string DragSignal => GetProperty("DragSignal");

        /// <summary>
        /// Null when the item has no such property.
        /// </summary>
        public string GetProperty(string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        /// <summary>
        /// How far the sprite is moved from the tiles it covers when facing that way, in tiles:
        /// the property of the orientation's offset ("0 0.5"), none when the data gives none.
        /// </summary>
        public Vector2 ResolveOffset(ObjectOrientation orientation)
        {
            return ParseVector(GetProperty(orientation.OffsetParameterName), Vector2.zero);
        }

        private static Vector2 ParseVector(string text, Vector2 fallback)
        {
            if (string.IsNullOrEmpty(text))
            {
                return fallback;
            }
            string[] values = text.Split(' ');
            return new Vector2(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture));
        }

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
