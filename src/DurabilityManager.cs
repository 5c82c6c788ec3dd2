using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the durability of the objects on the lot: each object placed whose kind has
    /// durability gets its Durability, kept by the kind's id (its tile data id) until the object
    /// is taken off. It answers the durable objects of a kind, the kinds that have durability and
    /// how many objects are broken or almost broken, and keeps what durability each has with the
    /// save. A worn object's notice (RESOLVE_DURABILITY_VIEW) shows its view over it, and a repair
    /// asked for from its context panel (PRIORITIZE_REPAIR_OBJECT) becomes its repair task.
    /// </summary>
    public class DurabilityManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// The durable objects of the kind on the lot; nothing for a kind without durability.
        /// </summary>
        public static readonly Query<string, Maybe<ReadOnlySimpleList<Durability>>> GET_OBJECTS_WITH_DURABILITY = new Query<string, Maybe<ReadOnlySimpleList<Durability>>>();

        private const string OBJECT = "Object";

        [SerializeField]
        private GameObject viewPrefab;

        private readonly Dictionary<string, SimpleList<Durability>> objectsByName = new Dictionary<string, SimpleList<Durability>>();

        /// <summary>
        /// The loaded durability of each object (by kind and lower corner) that is not placed
        /// yet: the save is read before the objects are.
        /// </summary>
        private readonly Dictionary<string, int> loaded = new Dictionary<string, int>();

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(viewPrefab);
            var names = new SimpleList<string>();
            foreach (TileItemStaticData data in TileItemStaticData.All)
            {
                if (data.Durability > 0)
                {
                    names.Add(data.Id);
                    objectsByName[data.Id] = new SimpleList<Durability>();
                }
            }
            GET_OBJECTS_WITH_DURABILITY.RegisterProvider(name => objectsByName.TryGetValue(name, out SimpleList<Durability> list) ? new Maybe<ReadOnlySimpleList<Durability>>(list.AsReadOnly) : Maybe<ReadOnlySimpleList<Durability>>.Nothing);
            GameQueries.GET_OBJECT_NAMES_WITH_DURABILITY.RegisterProvider(_ => names.AsReadOnly);
            GameQueries.GET_BROKEN_OBJECTS_COUNT.RegisterProvider(_ => Count(DurabilityState.BROKEN));
            GameQueries.GET_ALMOST_BROKEN_OBJECTS_COUNT.RegisterProvider(_ => Count(DurabilityState.ALMOST_BROKEN));
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            AddSignalListener(GameSignals.RESOLVE_DURABILITY_VIEW, OnResolveView);
            AddSignalListener(GameSignals.PRIORITIZE_REPAIR_OBJECT, OnPrioritizeRepair);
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

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectsByName.TryGetValue(objectData.TileData.Id, out SimpleList<Durability> list))
            {
                var durability = new Durability(objectData.TileData.Durability);
                objectData.AddComponent(durability);
                list.Add(durability);
                if (loaded.Remove(Key(objectData.TileData.Id, objectData.MinPos.x, objectData.MinPos.y), out int value))
                {
                    durability.CurrentDurability = value;
                }
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            Durability durability = objectData.GetComponent<Durability>();
            if (durability != null)
            {
                objectsByName[objectData.TileData.Id].Remove(durability);
            }
        }

        private int Count(DurabilityState state)
        {
            int count = 0;
            foreach (SimpleList<Durability> list in objectsByName.Values)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].BrokenState == state)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (KeyValuePair<string, SimpleList<Durability>> entry in objectsByName)
            {
                for (int i = 0; i < entry.Value.Count; i++)
                {
                    Durability durability = entry.Value[i];
                    writer.WriteStartElement(OBJECT);
                    writer.WriteAttributeString("Id", entry.Key);
                    writer.WriteAttributeString("X", durability.ObjectData.MinPos.x.ToString());
                    writer.WriteAttributeString("Y", durability.ObjectData.MinPos.y.ToString());
                    writer.WriteAttributeString("Durability", durability.CurrentDurability.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Runs before the objects are loaded: each keeps its durability as it is placed again.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            loaded.Clear();
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == OBJECT)
                {
                    loaded[Key(child.GetAttribute("Id"), child.GetAttributeAsInt("X"), child.GetAttributeAsInt("Y"))] = child.GetAttributeAsInt("Durability");
                }
            }
        }

        private static string Key(string id, int x, int y) => id + " " + x + " " + y;
    }
}
