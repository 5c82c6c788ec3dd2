using System.Collections.Generic;
using System.Xml;
using Common.Math;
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

        /// <summary>
        /// The loaded content of each container (by its tile) that is not placed yet: the save is
        /// read before the objects are.
        /// </summary>
        private readonly Dictionary<IntVector2, int> loaded = new Dictionary<IntVector2, int>();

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
                if (loaded.Remove(objectData.MinPos, out int content))
                {
                    container.Content = content;
                }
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
        /// Runs before the objects are loaded: each container keeps its content as it is placed
        /// again.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            loaded.Clear();
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == CONTAINER)
                {
                    loaded[new IntVector2(child.GetAttributeAsInt("X"), child.GetAttributeAsInt("Y"))] = child.GetAttributeAsInt("Content");
                }
            }
        }
    }
}
