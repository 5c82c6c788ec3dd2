using System.Collections.Generic;
using System.Xml;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Owns the trash containers of one kind: each such object that is placed gets its container,
    /// and INSTANCE_ADDED and INSTANCE_REMOVED (with the container as "Instance") tell the others
    /// as they come and go. Each container's content is saved by its tile.
    /// </summary>
    public abstract class TrashContainerManager<T> : SignalHandlerAcademiaComponent where T : TrashContainer, new()
    {
        private const string CONTAINER = "Container";

        private readonly List<T> containers = new List<T>();

        protected abstract string ItemId { get; }

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Id == ItemId)
            {
                var container = new T();
                objectData.AddComponent(container);
                containers.Add(container);
                Dispatch(GameSignals.INSTANCE_ADDED, container);
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            T container = ((ObjectData)parameters.GetParameter("ObjectData")).GetComponent<T>();
            if (container != null && containers.Remove(container))
            {
                Dispatch(GameSignals.INSTANCE_REMOVED, container);
            }
        }

        private static void Dispatch(Signal signal, T container)
        {
            signal.ClearParameters();
            signal.AddParameter("Instance", container);
            signal.Dispatch();
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (T container in containers)
            {
                writer.WriteStartElement(CONTAINER);
                writer.WriteAttributeString("X", container.ObjectData.MinPos.x.ToString());
                writer.WriteAttributeString("Y", container.ObjectData.MinPos.y.ToString());
                writer.WriteAttributeString("Content", container.Content.ToString());
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Runs after the objects are loaded: each saved content goes to the container at its tile.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                T container = TileUtils.ResolveTile(child.GetAttributeAsInt("X"), child.GetAttributeAsInt("Y"))?
                    .GetItem(TileLayers.OBJECTS)?.ObjectData.GetComponent<T>();
                if (child.TagName == CONTAINER && container != null)
                {
                    container.Content = child.GetAttributeAsInt("Content");
                }
            }
        }
    }
}
