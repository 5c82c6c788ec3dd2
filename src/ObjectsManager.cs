using System.Collections.Generic;
using Common.Math;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// Owns the objects on the lot: ADD_OBJECT and FORCE_ADD_OBJECT place one on its tile, in its
    /// layer, and OBJECT_ADDED tells the others; DELAYED_REMOVE_OBJECT takes one off its tile at
    /// the manager's next update.
    /// </summary>
    public class ObjectsManager : SignalHandlerAcademiaComponent
    {
        private readonly List<ObjectData> delayedRemovals = new List<ObjectData>();

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.ADD_OBJECT, Add);
            AddSignalListener(GameSignals.FORCE_ADD_OBJECT, Add);
            AddSignalListener(GameSignals.DELAYED_REMOVE_OBJECT, DelayRemove);
        }

        private void Add(ISignalParameters parameters)
        {
            var tileData = (TileItemStaticData)parameters.GetParameter("TileItemStaticData");
            var minPos = (IntVector2)parameters.GetParameter(ParameterId.MIN_TILE_POSITION);
            var objectData = new ObjectData(tileData, minPos);
            TileUtils.ResolveTileGrid().GetTile(minPos.x, minPos.y).AddItem(new TileItem(objectData));

            Signal signal = GameSignals.OBJECT_ADDED;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        private void DelayRemove(ISignalParameters parameters)
        {
            delayedRemovals.Add((ObjectData)parameters.GetParameter("ObjectData"));
        }

        private void Update()
        {
            foreach (ObjectData objectData in delayedRemovals)
            {
                Tile tile = TileUtils.ResolveTileGrid().GetTile(objectData.MinPos.x, objectData.MinPos.y);
                // Only the object itself is taken off; another that replaced it on the layer stays.
                if (tile.GetItem(objectData.TileData.TileLayer)?.ObjectData == objectData)
                {
                    tile.RemoveItem(objectData.TileData.TileLayer);
                }
            }
            delayedRemovals.Clear();
        }
    }
}
