using Common.Signal;

namespace Game
{
    /// <summary>
    /// Owns the refrigerators on the lot: each refrigerator object that is placed gets its
    /// Refrigerator, and REFRIGERATOR_ADDED and REFRIGERATOR_REMOVED tell the others as they come
    /// and go.
    /// </summary>
    public class RefrigeratorManager : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Id == Refrigerator.ITEM_ID)
            {
                objectData.AddComponent(new Refrigerator());
                GameSignals.REFRIGERATOR_ADDED.Dispatch();
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.GetComponent<Refrigerator>() != null)
            {
                GameSignals.REFRIGERATOR_REMOVED.Dispatch();
            }
        }
    }
}
