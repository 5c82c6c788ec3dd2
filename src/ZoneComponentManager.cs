using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Gives each zone of its kind (zoneType, an id of Zones.xml, as the scene sets it) a part of
    /// type T when the zone is made, and takes it away when the zone is removed.
    /// </summary>
    public abstract class ZoneComponentManager<T> : SignalHandlerAcademiaComponent where T : ZoneComponentAdapter, new()
    {
        [SerializeField]
        private string zoneType;

        private readonly List<T> components = new List<T>();

        /// <summary>
        /// The parts of the zones of its kind, in the order the zones were made.
        /// </summary>
        protected IReadOnlyList<T> Components => components;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotEmpty(zoneType, "Zone type");
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
        }

        private void OnZoneCreated(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            if (zone.Type != zoneType)
            {
                return;
            }

            var component = new T { Zone = zone };
            zone.AddComponent(component);
            components.Add(component);
        }

        private void OnZoneRemoved(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            for (int i = 0; i < components.Count; i++)
            {
                T component = components[i];
                if (component.Zone == zone)
                {
                    components.RemoveAt(i);
                    OnComponentRemoved(component);
                    return;
                }
            }
        }

        /// <summary>
        /// What the kind does with the part of a zone that was removed.
        /// </summary>
        protected virtual void OnComponentRemoved(T component)
        {
        }
    }
}
