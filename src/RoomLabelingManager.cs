/*
 * Serves as the labeling strategy for the TileConnectionLabelingManager on the same object: it
 * stores room labels on tiles, treats structure tiles as dividers, and records the labels that
 * touch the edge as outdoor. outdoorLabels belongs to currentTimestamp, and an edge tile with a
 * newer timestamp clears the set. Two queries answer whether labeling is in sync with a timestamp
 * and whether a label is indoor. Once a second, the outdoor labels are written into an ECS command
 * buffer as a signal entity.
 */
using System.Collections.Generic;
using Common;
using CommonEcs;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(TileConnectionLabelingManager))]
    public class RoomLabelingManager : AcademiaComponent, ITileLabelingStrategy
    {
        /// <summary>
        /// Holds -1 until an edge tile with a higher timestamp is processed. Until then, the sync
        /// query is true only for a request timestamp of -1.
        /// </summary>
        private int currentTimestamp = -1;
        private CollectedCommandsSystem collectedCommands;

        private CollectedCommandsSystem CachedCollectedCommands
        {
            get
            {
                if (collectedCommands == null)
                {
                    // The system is fetched lazily and is null when no default world exists, which
                    // the one-second dispatch checks for.
                    collectedCommands = World.DefaultGameObjectInjectionWorld?.GetOrCreateSystem<CollectedCommandsSystem>();
                }

                return collectedCommands;
            }
        }

        private readonly HashSet<int> outdoorLabels = new HashSet<int>();

        private void Awake()
        {
            var manager = GetComponent<TileConnectionLabelingManager>();
            Assertion.AssertNotNull(manager);
            manager.Strategy = this;
            manager.ToggleViewKeyCode = KeyCode.R;
            InvokeRepeating(nameof(DispatchUpdateTileLightTextureSignal), 1f, 1f);
            GameQueries.IS_ROOM_LABELING_SYNC.RegisterProvider(request => currentTimestamp == request.timestamp);
            GameQueries.IS_INDOOR.RegisterProvider(request => IsIndoor(request.label, request.timestamp));
        }

        private bool IsIndoor(int label, int timestamp)
        {
            // A stale or future timestamp counts as indoor instead of reading labels from a
            // different pass.
            if (timestamp != currentTimestamp)
            {
                return true;
            }

            return !outdoorLabels.Contains(label);
        }

        public int GetLabel(Tile tile)
        {
            return tile.RoomLabel;
        }

        public int GetTimestamp(Tile tile)
        {
            return tile.RoomLabelTimestamp;
        }

        public bool IsDivider(Tile tile)
        {
            // A tile without a "Structures" item never divides rooms. Otherwise the structure's
            // CanSatisfyIndoor decides.
            var structure = tile.GetItem("Structures");
            if (structure == null)
            {
                return false;
            }

            return structure.Data.CanSatisfyIndoor;
        }

        public void MarkLabel(Tile tile, int label, int timestamp)
        {
            // The tile is updated directly and the same label is mirrored to ECS through the
            // command buffer.
            tile.MarkRoomLabel(label, timestamp);
            var signal = new MarkRoomLabel(tile.Position.AsInt2(), label, timestamp);
            Signal.Dispatch(CachedCollectedCommands.Buffer, signal);
        }

        public bool ShouldFlood(ObjectData objectData, int tileFlag)
        {
            return objectData.Layer == "Structures";
        }

        public void ProcessEdge(Tile edgeTile)
        {
            // For example, with currentTimestamp 3 and an edge tile at 4, the set is cleared and 4
            // becomes current before the label is added.
            if (edgeTile.RoomLabelTimestamp > currentTimestamp)
            {
                outdoorLabels.Clear();
                currentTimestamp = edgeTile.RoomLabelTimestamp;
            }

            var label = edgeTile.RoomLabel;
            // Labels of 0 or below are never recorded, and the change signal fires only when a
            // label is new.
            if (label > 0 && !outdoorLabels.Contains(label))
            {
                outdoorLabels.Add(label);
                GameSignals.OUTDOOR_LABELS_CHANGED.Dispatch();
            }
        }

        private void DispatchUpdateTileLightTextureSignal()
        {
            if (CachedCollectedCommands == null)
            {
                return;
            }

            var buffer = CachedCollectedCommands.Buffer;
            // The entity carries a Signal tag, the current timestamp and a buffer with each
            // outdoor label. It is created every second, even when the set is empty.
            var entity = buffer.CreateEntity();
            buffer.AddComponent<Signal>(entity);
            buffer.AddComponent(entity, new UpdateTileLightTexture(currentTimestamp));
            buffer.AddBuffer<BufferElement<int>>(entity);
            var buf = buffer.SetBuffer<BufferElement<int>>(entity);
            foreach (var label in outdoorLabels)
            {
                buf.Add(new BufferElement<int>(label));
            }
        }
    }
}
