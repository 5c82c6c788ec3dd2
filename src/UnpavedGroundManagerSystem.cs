/*
 * Owns the UnpavedGround entities, one per grid position, through a native map from position to
 * entity. Callers queue positions with EnqueueAdd and EnqueueRemove, and each update applies all
 * adds before all removes, so a position queued for both in one frame ends up removed. Updating
 * before UnpavedGroundExistenceSystem lets that system see the changes in the same frame, and
 * AlwaysUpdateSystem keeps the queues draining even when no entity exists yet. Save data is one
 * Base64 attribute holding flattened x, y, life triples.
 */
using Common;
using Common.Xml;
using System.Collections.Generic;
using System.Xml;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    [UpdateBefore(typeof(UnpavedGroundExistenceSystem))]
    [AlwaysUpdateSystem()]
    public class UnpavedGroundManagerSystem : ComponentSystem, IAcademiaSerializable
    {
        private EntityQuery query;
        private readonly Queue<int2> addQueue = new Queue<int2>(100);
        private readonly Queue<int2> removeQueue = new Queue<int2>(100);
        private NativeHashMap<int2, Entity> map;
        private EntityQueryBuilder.F_D<UnpavedGround> forEachAction;
        private const string DATA = "Data";
        private readonly IntToBase64Converter converter = new IntToBase64Converter();
        private readonly List<int> loadedData = new List<int>(3000);

        protected override void OnCreate()
        {
            query = GetEntityQuery(ComponentType.ReadWrite<UnpavedGround>());
            map = new NativeHashMap<int2, Entity>(1000, Allocator.Persistent);
            // The count query answers with the number of mapped positions.
            GameQueries.GET_UNPAVED_GROUND_COUNT.RegisterProvider(a => map.Count());
            GameSignals.CLEAR_ALL.AddListener(OnClearAll);
            GameSignals.DAY_CHANGED.AddListener(OnDayChanged);
        }

        protected override void OnDestroy()
        {
            if (map.IsCreated)
            {
                map.Dispose();
            }
            GameSignals.CLEAR_ALL.RemoveListener(OnClearAll);
            GameSignals.DAY_CHANGED.RemoveListener(OnDayChanged);
        }

        private void OnDayChanged(Common.Signal.ISignalParameters parameters)
        {
            // Each day change raises a DecrementUnpavedGroundLife signal entity; this system does
            // not change life itself.
            CommonEcs.Signal.Dispatch<DecrementUnpavedGroundLife>(EntityManager, new DecrementUnpavedGroundLife());
        }

        private void OnClearAll(Common.Signal.ISignalParameters parameters)
        {
            Clear();
        }

        protected override void OnUpdate()
        {
            ProcessAddQueue();
            ProcessRemoveQueue();
        }

        private void ProcessAddQueue()
        {
            while (addQueue.Count > 0)
                Add(addQueue.Dequeue());
        }

        private void Add(int2 position)
        {
            // An already mapped position reuses its entity and has its data overwritten with a
            // fresh UnpavedGround(position), so duplicates never create a second entity.
            Entity entity = map.ContainsKey(position) ? map[position] : EntityManager.CreateEntity(typeof(UnpavedGround));
            EntityManager.SetComponentData(entity, new UnpavedGround(position));
            map[position] = entity;
        }

        private void ProcessRemoveQueue()
        {
            while (removeQueue.Count > 0)
                Remove(removeQueue.Dequeue());
        }

        private void Remove(int2 position)
        {
            // Positions that were never added, or were already removed, are ignored.
            if (!map.TryGetValue(position, out Entity entity))
                return;
            map.Remove(position);
            EntityManager.DestroyEntity(entity);
        }

        private void Clear()
        {
            map.Clear();
            addQueue.Clear();
            // Destroying the entities leaves their Accounted components behind, so
            // UnpavedGroundExistenceSystem removes their footprints on its next update.
            EntityManager.DestroyEntity(query);
        }

        public void EnqueueAdd(int2 position)
        {
            addQueue.Enqueue(position);
        }

        public void EnqueueRemove(int2 position)
        {
            removeQueue.Enqueue(position);
        }

        public NativeHashMap<int2, Entity> Map
        {
            get
            {
                return map;
            }
        }

        public void Serialize(XmlWriter writer)
        {
            converter.Clear();
            if (forEachAction == null)
                forEachAction = (ref UnpavedGround unpavedGround) =>
            {
                converter.Add(unpavedGround.position.x);
                converter.Add(unpavedGround.position.y);
                // Each entity writes three ints in this order; an entity at (3, 4) with life 2
                // adds 3, 4, 2, and Deserialize reads them back in the same order.
                converter.Add(unpavedGround.life);
            };
            Entities.With(query).ForEach(forEachAction);
            writer.WriteAttributeString(DATA, converter.Base64);
        }

        public void Deserialize(SimpleXmlNode node)
        {
            // Existing entities are destroyed first, so a load replaces the current ground rather
            // than merging into it.
            Clear();
            if (!node.HasAttribute(DATA))
                return;
            IntToBase64Converter.LoadValues(node.GetAttribute(DATA), loadedData);
            Assertion.Assert(loadedData.Count % 3 == 0);
            int i = 0;
            while (i < loadedData.Count)
            {
                int x = loadedData[i++];
                // The checks after each read drop an incomplete trailing triple: seven values load
                // two entries and ignore the seventh.
                if (i >= loadedData.Count)
                    break;
                int y = loadedData[i++];
                if (i >= loadedData.Count)
                    break;
                // The cast keeps only the low eight bits, so a stored 300 would load as 44.
                byte life = (byte)loadedData[i++];
                Load(new int2(x, y), life);
            }
        }

        private void Load(int2 position, byte life)
        {
            // Works like Add, but with the saved life value.
            Entity entity = map.ContainsKey(position) ? map[position] : EntityManager.CreateEntity(typeof(UnpavedGround));
            EntityManager.SetComponentData(entity, new UnpavedGround(position, life));
            map[position] = entity;
        }
    }
}
