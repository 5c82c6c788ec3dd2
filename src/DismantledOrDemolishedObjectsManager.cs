using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Takes down what the demolish and dismantle tools cover (DEMOLISH_WITHIN_BOUNDS): "Build",
    /// the build menu's walls and floors, is demolished, "Objects", the objects, dismantled. Each
    /// built item in the bounds goes off the lot and is sold (ObjectsManager.ResolveObjectPrice).
    /// GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT answers how many went that way and
    /// GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS what they brought in; both are kept
    /// with the save.
    /// </summary>
    public class DismantledOrDemolishedObjectsManager : SignalHandlerAcademiaComponent
    {
        private static readonly Dictionary<string, string[]> LAYERS = new Dictionary<string, string[]>
        {
            { "Build", new[] { TileLayers.STRUCTURES, "Floor" } },
            { "Objects", new[] { TileLayers.OBJECTS } },
        };

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(DismantledOrDemolishedObjectsManager));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(DismantledOrDemolishedObjectsManager));

        private readonly List<ObjectData> removed = new List<ObjectData>();

        [Persist(0)]
        public int ObjectsCount { get; set; }

        [Persist(0)]
        public int FundsEarned { get; set; }

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.DEMOLISH_WITHIN_BOUNDS, OnDemolishWithinBounds);
            GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.RegisterProvider(_ => ObjectsCount);
            GameQueries.GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS.RegisterProvider(_ => FundsEarned);
        }

        private void OnDemolishWithinBounds(ISignalParameters parameters)
        {
            var min = (IntVector2)parameters.GetParameter(ParameterId.MIN_TILE_POSITION);
            var max = (IntVector2)parameters.GetParameter(ParameterId.MAX_TILE_POSITION);
            string[] layers = LAYERS[(string)parameters.GetParameter("CATEGORY")];
            TileGrid grid = TileUtils.Grid;
            // An object covering several tiles is found on each of them but goes once.
            removed.Clear();
            for (int x = min.x; x <= max.x; x++)
            {
                for (int y = min.y; y <= max.y; y++)
                {
                    Tile tile = grid.GetTile(x, y);
                    foreach (string layer in layers)
                    {
                        ObjectData objectData = tile?.GetItem(layer)?.ObjectData;
                        if (objectData != null && !removed.Contains(objectData))
                        {
                            removed.Add(objectData);
                        }
                    }
                }
            }

            Signal signal = GameSignals.REMOVE_OBJECT;
            foreach (ObjectData objectData in removed)
            {
                int price = ObjectsManager.ResolveObjectPrice(objectData);
                signal.ClearParameters();
                signal.AddParameter("ObjectData", objectData);
                signal.Dispatch();
                if (price > 0)
                {
                    GameSignals.ADD_FUNDS.Dispatch(new FundParameters(price, objectData.TileData.Id));
                }
                ObjectsCount++;
                FundsEarned += price;
            }
        }

        /// <summary>
        /// A load begins with nothing taken down: the new school's lot and the scenarios'
        /// templates count none, and a save's counts replace it.
        /// </summary>
        public override void Load()
        {
            ObjectsCount = 0;
            FundsEarned = 0;
        }

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
