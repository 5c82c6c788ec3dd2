using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Owns the dirt on the lot: ADD_DIRT dirties a tile (a dirt object on its dirt layer, with
    /// its DirtData), to a level (DirtPerLevel each) or by an amount, and GET_DIRT_COUNT answers
    /// how many tiles are dirty. It also answers the counts of the other waste on the lot: pee,
    /// feces, trash bags, cigarette butts and food waste.
    /// </summary>
    public class DirtManager : SignalHandlerAcademiaComponent
    {
        private const string DIRT = "Dirt";

        private static readonly IntGameVariable DIRT_PER_LEVEL = new IntGameVariable("DirtPerLevel");

        private readonly HashSet<DirtData> dirts = new HashSet<DirtData>();

        /// <summary>
        /// The loaded dirt of each tile whose dirt is not placed yet: the save is read before the
        /// objects are.
        /// </summary>
        private readonly Dictionary<IntVector2, int> loaded = new Dictionary<IntVector2, int>();

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, parameters => dirts.Remove(((ObjectData)parameters.GetParameter("ObjectData")).GetComponent<DirtData>()));
            GameSignals.ADD_DIRT.AddListener(AddDirt);
            AddSignalListener(GameSignals.REMOVE_ALL_DIRT, _ => RemoveAllDirt());
            GameQueries.GET_DIRT_COUNT.RegisterProvider(_ => dirts.Count);
            GameQueries.GET_PEE_COUNT.RegisterProvider(_ => CountOf("Pee"));
            GameQueries.GET_FECES_COUNT.RegisterProvider(_ => CountOf("Feces"));
            GameQueries.GET_TRASH_BAG_COUNT.RegisterProvider(_ => CountOf("TrashBag"));
            GameQueries.GET_CIGARETTE_BUTT_COUNT.RegisterProvider(_ => CountOf("CigaretteButt"));
            GameQueries.GET_FOOD_WASTE_COUNT.RegisterProvider(_ => CountOf("FoodWaste"));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.ADD_DIRT.RemoveListener(AddDirt);
        }

        /// <summary>
        /// The debug tool's RemoveAllDirt: every dirty tile is cleaned.
        /// </summary>
        private void RemoveAllDirt()
        {
            Signal signal = GameSignals.REMOVE_OBJECT;
            foreach (DirtData dirt in new List<DirtData>(dirts))
            {
                signal.ClearParameters();
                signal.AddParameter("ObjectData", dirt.ObjectData);
                signal.Dispatch();
            }
        }

        private static int CountOf(string objectId)
        {
            return GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectId));
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Id == DirtData.ITEM_ID)
            {
                var dirt = new DirtData();
                objectData.AddComponent(dirt);
                dirts.Add(dirt);
                if (loaded.Remove(objectData.MinPos, out int value))
                {
                    dirt.DirtValue = value;
                }
            }
        }

        /// <summary>
        /// A level raises the tile's dirt to that level's value, an amount adds to it; with
        /// overwrite either takes the place of the dirt already there.
        /// </summary>
        private void AddDirt(AddDirtParameters parameters)
        {
            Tile tile = TileUtils.ResolveTile(parameters.position);
            if (tile == null)
            {
                return;
            }
            if (!tile.Contains(DirtData.LAYER))
            {
                Signal signal = GameSignals.ADD_OBJECT;
                signal.ClearParameters();
                signal.AddParameter("TileItemStaticData", TileUtils.ResolveStaticData(DirtData.ITEM_ID));
                signal.AddParameter("MinTilePosition", tile.Position);
                signal.Dispatch();
            }
            DirtData dirt = tile.GetItem(DirtData.LAYER).ObjectData.GetComponent<DirtData>();
            int current = parameters.overwrite ? 0 : dirt.DirtValue;
            dirt.DirtValue = parameters.level.HasValue
                ? System.Math.Max(current, parameters.level.Value * DIRT_PER_LEVEL.Value)
                : current + parameters.amount.Value;
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (DirtData dirt in dirts)
            {
                writer.WriteStartElement(DIRT);
                writer.WriteAttributeString("X", dirt.ObjectData.MinPos.x.ToString());
                writer.WriteAttributeString("Y", dirt.ObjectData.MinPos.y.ToString());
                writer.WriteAttributeString("Value", dirt.DirtValue.ToString());
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Runs before the objects are loaded: each tile's dirt keeps its value as it is placed
        /// again.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            loaded.Clear();
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == DIRT)
                {
                    loaded[new IntVector2(child.GetAttributeAsInt("X"), child.GetAttributeAsInt("Y"))] = child.GetAttributeAsInt("Value");
                }
            }
        }
    }
}
