using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Gives each placed object of the named kinds its class T (attached to its data) and keeps
    /// the instances while their objects stand. It saves their [Persist] properties by the
    /// object's kind and tile, and gives them back to the objects standing there on load.
    /// </summary>
    public abstract class ObjectDataToClassMapper<T> : SignalHandlerAcademiaComponent where T : ObjectDataClassAdapter, new()
    {
        private const string ENTRY = "Entry";

        [SerializeField]
        private string[] objectIds;

        private readonly List<T> instances = new List<T>();
        private readonly InstanceWriter writer = new InstanceWriter(typeof(T));
        private readonly InstanceLoader loader = new InstanceLoader(typeof(T));

        /// <summary>
        /// Saved entries whose objects are not on the lot yet, by kind and tile.
        /// </summary>
        private readonly Dictionary<string, SimpleXmlNode> pending = new Dictionary<string, SimpleXmlNode>();

        public IReadOnlyList<T> Instances => instances;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
        }

        private static string KeyOf(string id, int x, int y)
        {
            return id + "@" + x + "," + y;
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (System.Array.IndexOf(objectIds, objectData.TileData.Id) < 0)
            {
                return;
            }
            var instance = new T();
            objectData.AddComponent(instance);
            instances.Add(instance);
            string key = KeyOf(objectData.TileData.Id, objectData.MinPos.x, objectData.MinPos.y);
            if (pending.TryGetValue(key, out SimpleXmlNode saved))
            {
                loader.Load(saved, instance);
                pending.Remove(key);
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            T instance = objectData.GetComponent<T>();
            if (instance != null)
            {
                instances.Remove(instance);
            }
        }

        public override void Serialize(XmlWriter xmlWriter)
        {
            foreach (T instance in instances)
            {
                ObjectData objectData = instance.ObjectData;
                xmlWriter.WriteStartElement(ENTRY);
                xmlWriter.WriteAttributeString("Id", objectData.TileData.Id);
                xmlWriter.WriteAttributeString("X", objectData.MinPos.x.ToString());
                xmlWriter.WriteAttributeString("Y", objectData.MinPos.y.ToString());
                writer.WriteProperties(xmlWriter, instance);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// An entry whose object stands already is loaded at once; the others when their objects
        /// are placed.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            pending.Clear();
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == ENTRY)
                {
                    pending[KeyOf(child.GetAttribute("Id"), child.GetAttributeAsInt("X"), child.GetAttributeAsInt("Y"))] = child;
                }
            }
            foreach (T instance in instances)
            {
                ObjectData objectData = instance.ObjectData;
                string key = KeyOf(objectData.TileData.Id, objectData.MinPos.x, objectData.MinPos.y);
                if (pending.TryGetValue(key, out SimpleXmlNode saved))
                {
                    loader.Load(saved, instance);
                    pending.Remove(key);
                }
            }
        }
    }
}
