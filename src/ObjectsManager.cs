using Common.Math;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// Owns the objects on the lot: ADD_OBJECT and FORCE_ADD_OBJECT place one in its layer of its
    /// tile and OBJECT_ADDED tells the others.
    /// </summary>
    public class ObjectsManager : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.ADD_OBJECT, Add);
            AddSignalListener(GameSignals.FORCE_ADD_OBJECT, Add);
        }

        private void Add(ISignalParameters parameters)
        {
            var tileData = (TileItemStaticData)parameters.GetParameter("TileItemStaticData");
            var minPos = (IntVector2)parameters.GetParameter(ParameterId.MIN_TILE_POSITION);
            var objectData = new ObjectData(tileData, minPos);
            TileUtils.ResolveTileGrid().GetTile(minPos.x, minPos.y)?.AddItem(new TileItem(tileData));

            Signal signal = GameSignals.OBJECT_ADDED;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }
    }
}
