using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the objects' durability: each object whose data gives it a durability gets its
    /// Durability; a worn object's notice (RESOLVE_DURABILITY_VIEW) shows its view over it, and a
    /// repair asked for from its context panel (PRIORITIZE_REPAIR_OBJECT) becomes its repair task.
    /// </summary>
    public class DurabilityManager : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private GameObject viewPrefab;

        protected override void Awake()
        {
            base.Awake();
            Common.Assertion.AssertNotNull(viewPrefab);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.RESOLVE_DURABILITY_VIEW, OnResolveView);
            AddSignalListener(GameSignals.PRIORITIZE_REPAIR_OBJECT, OnPrioritizeRepair);
        }

        private static void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Durability > 0)
            {
                objectData.AddComponent(new Durability(objectData.TileData.Durability));
            }
        }

        private void OnResolveView(ISignalParameters parameters)
        {
            var durability = (Durability)parameters.GetParameter("Durability");
            bool worn = durability.BrokenState != DurabilityState.INTACT;
            if (worn && durability.DurabilityView == null)
            {
                Vector3 position = TileUtils.Grid.GetTile(durability.ObjectData.MinPos).Cell.centerWorldPosition;
                durability.DurabilityView = Instantiate(viewPrefab, position, Quaternion.identity);
                durability.DurabilityView.SetActive(true);
            }
            else if (!worn && durability.DurabilityView != null)
            {
                Destroy(durability.DurabilityView);
                durability.DurabilityView = null;
            }
            durability.IsShown = worn;
        }

        private static void OnPrioritizeRepair(ISignalParameters parameters)
        {
            ((TileItem)parameters.GetParameter("TileItem")).ObjectData.GetComponent<Durability>().HasRepairTask = true;
        }
    }
}
