using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps a part for each zone of its type (zoneType, set by the scene): a zone that is made
    /// gets a new one (OnNewComponentCreated), which it holds as its own component, and a zone
    /// that is removed loses it (OnComponentRemoved). Parts read from a save wait among the loaded
    /// ones until the load is done, then take the place of those of their zones; a loaded part
    /// whose zone is gone is dropped.
    /// </summary>
    public abstract class ZoneComponentManager<T> : SignalHandlerAcademiaComponent where T : ZoneComponentAdapter, new()
    {
        [SerializeField]
        private string zoneType;

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(T));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(T));

        private readonly List<T> components = new List<T>();
        private readonly List<T> loadedComponents = new List<T>();

        protected IReadOnlyList<T> Components => components;

        protected int ComponentCount => components.Count;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
        }

        /// <summary>
        /// Null when no part has the zone id.
        /// </summary>
        protected T FindWithZoneId(int zoneId)
        {
            foreach (T component in components)
            {
                if (component.ZoneId == zoneId)
                {
                    return component;
                }
            }
            return null;
        }

        protected virtual void OnNewComponentCreated(T component)
        {
        }

        protected virtual void OnComponentRemoved(T component)
        {
        }

        protected void ClearLoadedComponents()
        {
            loadedComponents.Clear();
        }

        protected void AddToLoadedComponents(T component)
        {
            loadedComponents.Add(component);
        }

        private void OnZoneCreated(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            if (zone.Type != zoneType)
            {
                return;
            }
            var component = new T();
            Add(component, zone);
            OnNewComponentCreated(component);
        }

        private void OnZoneRemoved(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            T component = FindWithZoneId(zone.Id);
            if (zone.Type != zoneType || component == null)
            {
                return;
            }
            Remove(component);
            OnComponentRemoved(component);
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            foreach (T loaded in loadedComponents)
            {
                Zone zone = ZoneUtils.GetZoneWithId(zoneType, loaded.ZoneId);
                if (zone == null)
                {
                    continue;
                }
                T replaced = FindWithZoneId(zone.Id);
                if (replaced != null)
                {
                    Remove(replaced);
                }
                Add(loaded, zone);
            }
            loadedComponents.Clear();
        }

        /// <summary>
        /// Writes each part's saved properties in an element named after its type.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            foreach (T component in components)
            {
                WRITER.Write(writer, component);
            }
        }

        /// <summary>
        /// Reads the parts, which take their zones' places once the load is done.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            ClearLoadedComponents();
            foreach (SimpleXmlNode child in node.Children)
            {
                var component = new T();
                LOADER.Load(child, component);
                AddToLoadedComponents(component);
            }
        }

        private void Add(T component, Zone zone)
        {
            component.Attach(zone);
            zone.AddComponent(component);
            components.Add(component);
        }

        private void Remove(T component)
        {
            component.Zone.RemoveComponent(component);
            components.Remove(component);
        }
    }
}
