using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Owns the objects on the lot: ADD_OBJECT and FORCE_ADD_OBJECT place one on the tiles it
    /// covers and OBJECT_ADDED tells the others; REMOVE_OBJECT takes one off its tiles at once and
    /// DELAYED_REMOVE_OBJECT at the manager's next update, and OBJECT_REMOVED tells the others.
    /// GET_OBJECT_COUNT answers how many objects of a kind stand on the lot.
    /// </summary>
    public class ObjectsManager : SignalHandlerAcademiaComponent
    {
        private const string ROAD_LAYER = "Road";

        private static readonly FloatGameVariable SELL_PRICE_RATIO = new FloatGameVariable("ObjectSellPriceRatio");

        private readonly HashSet<ObjectData> objects = new HashSet<ObjectData>();
        private readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        private readonly List<ObjectData> delayedRemovals = new List<ObjectData>();

        protected override void Awake()
        {
            base.Awake();
            GameQueries.GET_OBJECT_COUNT.RegisterProvider(request => counts.TryGetValue(request.name, out int count) ? count : 0);
            GameQueries.GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE.RegisterProvider(_ => NamesOf(data => data.BaseElectricityCost > 0));
            GameQueries.GET_OBJECT_NAMES_WITH_WATER_FINANCE.RegisterProvider(_ => NamesOf(data => data.BaseWaterCost > 0));
            AddSignalListener(GameSignals.ADD_OBJECT, Add);
            AddSignalListener(GameSignals.FORCE_ADD_OBJECT, Add);
            AddSignalListener(GameSignals.REMOVE_OBJECT, parameters => Remove((ObjectData)parameters.GetParameter("ObjectData")));
            AddSignalListener(GameSignals.DELAYED_REMOVE_OBJECT, parameters => delayedRemovals.Add((ObjectData)parameters.GetParameter("ObjectData")));
            AddSignalListener(GameSignals.REMOVE_NON_ROAD_OBJECTS, _ => RemoveNonRoadObjects());
        }

        /// <summary>
        /// The console's RemoveNonRoadObjects, for making a default map: every object but those
        /// on the road layer is taken off.
        /// </summary>
        private void RemoveNonRoadObjects()
        {
            foreach (ObjectData objectData in new List<ObjectData>(objects))
            {
                if (objectData.TileData.TileLayer != ROAD_LAYER)
                {
                    Remove(objectData);
                }
            }
        }

        /// <summary>
        /// What selling the object brings: its price as the school pays it times the game's sell
        /// price ratio, rounded to whole dollars.
        /// </summary>
        public static int ResolveObjectPrice(ObjectData objectData)
        {
            return UnityEngine.Mathf.RoundToInt(objectData.TileData.GetModifiedPrice() * SELL_PRICE_RATIO.Value);
        }

        /// <summary>
        /// The kinds of objects, from their static data, that the condition holds for.
        /// </summary>
        private static ReadOnlySimpleList<string> NamesOf(System.Func<TileItemStaticData, bool> condition)
        {
            var names = new SimpleList<string>();
            foreach (TileItemStaticData data in TileItemStaticData.All)
            {
                if (condition(data))
                {
                    names.Add(data.Id);
                }
            }
            return new ReadOnlySimpleList<string>(names);
        }

        private void Add(ISignalParameters parameters)
        {
            var tileData = (TileItemStaticData)parameters.GetParameter("TileItemStaticData");
            var minPos = (IntVector2)parameters.GetParameter(ParameterId.MIN_TILE_POSITION);
            // The object tool names the way the object faces; other callers place it facing down.
            var orientation = parameters.GetParameter("Orientation") as ObjectOrientation ?? ObjectOrientation.DOWN;
            // Callers reuse one position for many objects, so the object keeps its own copy.
            var objectData = new ObjectData(tileData, new IntVector2(minPos.x, minPos.y), orientation);
            objects.Add(objectData);
            counts[tileData.Id] = (counts.TryGetValue(tileData.Id, out int count) ? count : 0) + 1;
            TileGrid grid = TileUtils.Grid;
            for (int x = objectData.MinPos.x; x <= objectData.MaxPos.x; x++)
            {
                for (int y = objectData.MinPos.y; y <= objectData.MaxPos.y; y++)
                {
                    Tile tile = grid.GetTile(x, y);
                    tile?.SetItem(new TileItem(objectData, tile));
                }
            }

            Signal signal = GameSignals.OBJECT_ADDED;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        /// <summary>
        /// DELAYED_REMOVE_OBJECT takes its objects off at the manager's next update.
        /// </summary>
        private void Update()
        {
            foreach (ObjectData objectData in delayedRemovals)
            {
                Remove(objectData);
            }
            delayedRemovals.Clear();
        }

        private void Remove(ObjectData objectData)
        {
            // An object is taken off once; a second request for it finds nothing to do.
            if (!objects.Remove(objectData))
            {
                return;
            }
            counts[objectData.TileData.Id]--;
            objectData.Active = false;
            TileGrid grid = TileUtils.Grid;
            for (int x = objectData.MinPos.x; x <= objectData.MaxPos.x; x++)
            {
                for (int y = objectData.MinPos.y; y <= objectData.MaxPos.y; y++)
                {
                    grid.GetTile(x, y)?.RemoveItem(objectData);
                }
            }

            Signal signal = GameSignals.OBJECT_REMOVED;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        /// <summary>
        /// A load starts from an empty lot: the objects of the running game are taken off.
        /// </summary>
        public override void Load()
        {
            foreach (ObjectData objectData in new List<ObjectData>(objects))
            {
                Remove(objectData);
            }
        }

        /// <summary>
        /// Saves each object: its kind, its corner tile and the way it faces.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            foreach (ObjectData objectData in objects)
            {
                writer.WriteStartElement("Object");
                writer.WriteAttributeString("Id", objectData.TileData.Id);
                writer.WriteAttributeString("X", objectData.MinPos.x.ToString());
                writer.WriteAttributeString("Y", objectData.MinPos.y.ToString());
                writer.WriteAttributeString("Orientation", objectData.Orientation.Index.ToString());
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            Signal signal = GameSignals.FORCE_ADD_OBJECT;
            foreach (SimpleXmlNode child in node.Children)
            {
                signal.ClearParameters();
                signal.AddParameter("TileItemStaticData", TileUtils.ResolveStaticData(child.GetAttribute("Id")));
                signal.AddParameter(ParameterId.MIN_TILE_POSITION, new IntVector2(child.GetAttributeAsInt("X"), child.GetAttributeAsInt("Y")));
                signal.AddParameter("Orientation", ObjectOrientation.ALL[child.GetAttributeAsInt("Orientation")]);
                signal.Dispatch();
            }
        }
    }
}
