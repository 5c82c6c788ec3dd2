using Common.Signal;

namespace Game
{
    /// <summary>
    /// Owns the litter on the lot: each litter object that is placed gets its Litter.
    /// </summary>
    public class LitterManager : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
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
