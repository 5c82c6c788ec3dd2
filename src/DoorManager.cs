using System.Collections.Generic;
using System.Xml;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the doors of one kind (the scene names the item: doors or fence doors): each such
    /// object gets its Door, and the doors' permissions are saved and loaded by their places.
    /// </summary>
    public class DoorManager : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private string doorItemId;

        private readonly List<Door> doors = new List<Door>();

        protected override void Awake()
        {
            base.Awake();
            Common.Assertion.AssertNotEmpty(doorItemId);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Id == doorItemId)
            {
                var door = new Door();
                objectData.AddComponent(door);
                doors.Add(door);
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            Door door = ((ObjectData)parameters.GetParameter("ObjectData")).GetComponent<Door>();
            if (door != null)
            {
                doors.Remove(door);
            }
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (Door door in doors)
            {
                writer.WriteStartElement("Door");
                writer.WriteAttributeString("X", door.ObjectData.MinPos.x.ToString());
                writer.WriteAttributeString("Y", door.ObjectData.MinPos.y.ToString());
                writer.WriteAttributeString("Permission", door.DoorPermissionId);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The doors are placed again by the objects' owner before this is read; each takes its
        /// permission back by its place.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                foreach (Door door in doors)
                {
                    if (door.ObjectData.MinPos.x == child.GetAttributeAsInt("X") && door.ObjectData.MinPos.y == child.GetAttributeAsInt("Y"))
                    {
                        door.DoorPermissionId = child.GetAttribute("Permission");
                    }
                }
            }
        }
    }
}
