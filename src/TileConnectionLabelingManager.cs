using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Labels the lot's connected regions of tiles for its strategy: a pass gives every region
    /// between dividers its own label (1, 2, ...), marks dividers 0, then hands the strategy each
    /// tile on the lot's edge. A pass runs at start and whenever a placed object calls for one.
    /// The view key shows the labels.
    /// </summary>
    public class TileConnectionLabelingManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Every object here stands on its one tile and covers it whole.
        /// </summary>
        private const int WHOLE_TILE_FLAG = 1;

        private int timestamp;
        private bool viewShown;

        public ITileLabelingStrategy Strategy { get; set; }

        public KeyCode ToggleViewKeyCode { get; set; }

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
        }

        private void Start()
        {
            Assertion.AssertNotNull(Strategy, "Strategy");
            Label();
        }

        private void Update()
        {
            if (!Input.GetKeyDown(ToggleViewKeyCode))
            {
                return;
            }
            viewShown = !viewShown;
            if (viewShown)
            {
                ShowLabels();
            }
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (Strategy.ShouldFlood(objectData, WHOLE_TILE_FLAG))
            {
                Label();
            }
        }

        private void Label()
        {
            timestamp++;
            TileGrid grid = TileUtils.ResolveTileGrid();
            int label = 0;
            for (int x = 0; x < grid.ColumnCount; x++)
            {
                for (int y = 0; y < grid.RowCount; y++)
                {
                    Tile tile = grid.GetTile(x, y);
                    if (Strategy.GetTimestamp(tile) == timestamp)
                    {
                        continue;
                    }
                    if (Strategy.IsDivider(tile))
                    {
                        Strategy.MarkLabel(tile, 0, timestamp);
                        continue;
                    }
                    Flood(grid, tile, ++label);
                }
            }

            for (int x = 0; x < grid.ColumnCount; x++)
            {
                for (int y = 0; y < grid.RowCount; y++)
                {
                    if (x == 0 || y == 0 || x == grid.ColumnCount - 1 || y == grid.RowCount - 1)
                    {
                        Strategy.ProcessEdge(grid.GetTile(x, y));
                    }
                }
            }

            if (viewShown)
            {
                ShowLabels();
            }
        }

        /// <summary>
        /// Marks the start tile and every tile reachable from it through side neighbours that are
        /// not dividers.
        /// </summary>
        private void Flood(TileGrid grid, Tile start, int label)
        {
            var open = new Queue<Tile>();
            Strategy.MarkLabel(start, label, timestamp);
            open.Enqueue(start);
            while (open.Count > 0)
            {
                Tile tile = open.Dequeue();
                int x = tile.Position.x;
                int y = tile.Position.y;
                Visit(grid.GetTile(x + 1, y), label, open);
                Visit(grid.GetTile(x - 1, y), label, open);
                Visit(grid.GetTile(x, y + 1), label, open);
                Visit(grid.GetTile(x, y - 1), label, open);
            }
        }

        private void Visit(Tile neighbour, int label, Queue<Tile> open)
        {
            if (neighbour == null || Strategy.GetTimestamp(neighbour) == timestamp || Strategy.IsDivider(neighbour))
            {
                return;
            }
            Strategy.MarkLabel(neighbour, label, timestamp);
            open.Enqueue(neighbour);
        }

        /// <summary>
        /// Nothing is drawn here, so the view is a line in the log: each label and how many tiles
        /// have it.
        /// </summary>
        private void ShowLabels()
        {
            TileGrid grid = TileUtils.ResolveTileGrid();
            var counts = new SortedDictionary<int, int>();
            for (int x = 0; x < grid.ColumnCount; x++)
            {
                for (int y = 0; y < grid.RowCount; y++)
                {
                    int label = Strategy.GetLabel(grid.GetTile(x, y));
                    counts.TryGetValue(label, out int count);
                    counts[label] = count + 1;
                }
            }
            Debug.Log("Tile labels of pass " + timestamp + ": " + string.Join(", ", counts.Select(pair => pair.Key + " x" + pair.Value)));
        }
    }
}
