using Common.Signal;

namespace Game
{
    /// <summary>
    /// Owns the litter on the lot: each litter object that is placed gets its Litter.
    /// GET_LITTER_COUNT answers how many tiles are littered.
    /// </summary>
    public class LitterManager : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            GameQueries.GET_LITTER_COUNT.RegisterProvider(_ => GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(Litter.ITEM_ID)));
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Id == Litter.ITEM_ID)
            {
                objectData.AddComponent(new Litter());
            }
        }
    }
}
