/*
 * Lets the player drag a rectangle of tiles to mark priority for one actor, and keeps committed
 * marks visible while their tiles meet a condition. MoveToMousePosition makes a cursor marker
 * follow the pointer. Begin fixes the start tile and the condition, UpdateSelection resizes the
 * preview kept in shownMap, and EndSelection moves tiles that pass the condition into
 * prioritizedTiles. Hidden markers go to a local free list and are reused before new ones are
 * requested from the pool. A three-second repeating check and the CLEAR_ALL and
 * REMOVE_PRIORITY_MARKER signals remove committed marks. MoveToMousePosition must run first,
 * because it resolves the grid and stores the pointer position that Begin and UpdateSelection
 * read.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game {
    class PriorityTileSelector : AcademiaComponent {
        /// <summary>
        /// Markers in the current drag preview, keyed by tile.
        /// </summary>
        readonly Dictionary<Tile, PriorityTileHighlighter> shownMap = new Dictionary<Tile, PriorityTileHighlighter>();
        /// <summary>
        /// Committed markers, with at most one per tile whatever its actor.
        /// </summary>
        readonly Dictionary<Tile, PriorityTileHighlighter> prioritizedTiles = new Dictionary<Tile, PriorityTileHighlighter>();
        /// <summary>
        /// Free list of hidden markers. Markers that get hidden are added here instead of being
        /// recycled to the pool.
        /// </summary>
        readonly SimpleList<PriorityTileHighlighter> highlighters = new SimpleList<PriorityTileHighlighter>();

        /// <summary>
        /// Keys gathered while walking a dictionary and removed afterwards, because a Dictionary
        /// cannot be changed while it is being enumerated.
        /// </summary>
        readonly SimpleList<Tile> toHideList = new SimpleList<Tile>();

        readonly IntVector2 start = new IntVector2();
        readonly IntVector2 end = new IntVector2();
        readonly IntVector2 min = new IntVector2();
        readonly IntVector2 max = new IntVector2();
        PriorityTileHighlighter firstHighlighter;

        public IntVector2 Min => min;

        public IntVector2 Max => max;
        
        [SerializeField]
        PrefabManager pool;
        Vector3 mousePosition;
        TileGrid grid;
        int actor;
        /// <summary>
        /// Set by Begin. EndSelection and CheckPrioritizedTiles call it, so it must be set before
        /// either one sees entries.
        /// </summary>
        Func<Tile, bool> condition;

        void Awake() {
            // The first check runs after 3 seconds and then every 3 seconds, whether or not a drag
            // is in progress.
            InvokeRepeating(nameof(CheckPrioritizedTiles), 3, 3);

            GameSignals.CLEAR_ALL.AddListener(Clear);
            GameSignals.REMOVE_PRIORITY_MARKER.AddListener(RemoveMarkerAtPosition);
        }

        void OnDestroy() {
            GameSignals.CLEAR_ALL.RemoveListener(Clear);
            GameSignals.REMOVE_PRIORITY_MARKER.RemoveListener(RemoveMarkerAtPosition);
        }

        void Clear(ISignalParameters parameters) {
            DoClearSelectors();
            ClearPrioritizedTiles();
        }

        public void DoClearSelectors() {
            foreach (var pair in shownMap) {
                pair.Value.HideTile();
                highlighters.Add(pair.Value);
            }

            shownMap.Clear();
        }

        public void ClearPrioritizedTiles() {
            foreach (var pair in prioritizedTiles) {
                pair.Value.HideTile();
                highlighters.Add(pair.Value);
            }

            prioritizedTiles.Clear();
        }

        void RemoveMarkerAtPosition(PriorityTaskPosition parameter) {
            if (this.prioritizedTiles.Count <= 0) {
                return;
            }

            // An EndPosition of zero means the single start tile. Otherwise the inclusive
            // rectangle from start to end is walked; for example, start (2,3) and end (4,3) give
            // three tiles. An end below the start on an axis makes that loop run zero times.
            if (parameter.EndPosition.Equals(Vector2Int.zero)) {
                RemoveMarkerAtTile(parameter.StartPosition.x, parameter.StartPosition.y, parameter.ActorId);
            } else {     
                for (int i = parameter.StartPosition.x; i <= parameter.EndPosition.x; i++) {
                    for (int j = parameter.StartPosition.y; j <= parameter.EndPosition.y; j++) {
                        RemoveMarkerAtTile(i, j, parameter.ActorId);
                    }
                }
            }
        }
        
        /// <summary>
        /// Remove the assigned marker on the given tile.
        /// </summary>
        /// <param name="x">Tile's X position.</param>
        /// <param name="y">Tile's Y position.</param>
        /// <param name="newActorId">The new actor id of the marker.</param>
        public void RemoveMarkerAtTile(int x, int y, int newActorId) {
            // A marker is removed only when its actor matches newActorId; a mark made for another
            // actor stays.
            Tile tile = grid.GetTile(x, y);  
            PriorityTileHighlighter highlighter = this.prioritizedTiles.Find(tile);
            if (highlighter == null) return;
            if (highlighter.ActorId != newActorId) return;

            this.prioritizedTiles[tile].HideTile();
            this.highlighters.Add(this.prioritizedTiles[tile]);
            this.prioritizedTiles.Remove(tile);
        }

        public void EndSelection() {
            foreach (var pair in shownMap) {
                // A tile that is already committed keeps its old marker, and its preview marker
                // goes to the free list, as does any tile that fails the condition.
                if (condition(pair.Key) && !prioritizedTiles.ContainsKey(pair.Key)) {
                    prioritizedTiles.Add(pair.Key, pair.Value);
                } else {
                    pair.Value.HideTile();
                    highlighters.Add(pair.Value);
                }
            }
            shownMap.Clear();
        }

        void CheckPrioritizedTiles() {
            if (prioritizedTiles.Count <= 0) {
                return;
            }

            toHideList.Clear();

            foreach (var pair in prioritizedTiles) {
                // Committed marks whose tile no longer passes the condition are hidden and freed.
                if (!condition(pair.Key)) {
                    pair.Value.HideTile();
                    highlighters.Add(pair.Value);
                    toHideList.Add(pair.Key);
                }
            }

            for (int i = 0; i < toHideList.Count; i++) {
                prioritizedTiles.Remove(toHideList[i]);
            }

            toHideList.Clear();
        }
        
        public void UpdateSelection() {
            // Uses the position stored by the last MoveToMousePosition.
            Tile newTile = grid.ResolveTileAtWorld(mousePosition);
            if (newTile == null) {
                return;
            }

            var gridCell = newTile.Cell;
            end.x = gridCell.x;
            end.y = gridCell.y;

            UpdatePriorityTiles();
        }

        void UpdatePriorityTiles() {
            UpdateMinMax();

            // New tiles in the rectangle get markers, and the loop below frees markers that fall
            // outside it, so shrinking the drag releases cells. For example, start (5,5) and end
            // (3,7) give min (3,5), max (5,7) and nine tiles.
            for (int x = min.x; x <= max.x; x++) {
                for (int y = min.y; y <= max.y; y++) {
                    ShowTile(x, y);
                }
            }

            foreach (var pair in shownMap) {
                if (!this.Contains(pair.Key)) {
                    pair.Value.HideTile();
                    highlighters.Add(pair.Value);
                    toHideList.Add(pair.Key);
                }
            }

            for (int i = 0; i < this.toHideList.Count; i++) {
                shownMap.Remove(this.toHideList[i]);
            }
            this.toHideList.Clear();
        }

        bool Contains(Tile tile) {
            var gridCell = tile.Cell;
            if (gridCell.x < min.x) {
                return false;
            }
            if (gridCell.x > max.x) {
                return false;
            }
            if (gridCell.y < min.y) {
                return false;
            }
            if (gridCell.y > max.y) {
                return false;
            }
            return true;
        }

        void UpdateMinMax() {
            min.x = Mathf.Min(start.x, end.x);
            min.y = Mathf.Min(start.y, end.y);
            max.x = Mathf.Max(start.x, end.x);
            max.y = Mathf.Max(start.y, end.y);
        }

        void ShowTile(int x, int y) {
            Tile tile = grid.GetTile(x, y);
            // A tile already in the preview keeps its marker, and its validity is not recomputed.
            if (shownMap.TryGetValue(tile, out _ )) {
                return;
            }
            PriorityTileHighlighter highlighter = Request();
            highlighter.SetPosition(tile.Cell.centerWorldPosition);
            if (condition(tile)) {
                highlighter.MarkAsValid();
            } else {
                highlighter.MarkAsInvalid();
            }
            shownMap[tile] = highlighter;
        }

        PriorityTileHighlighter Request() {
            PriorityTileHighlighter highlighter = GenerateTileHighlighter();
            highlighter.ShowTile();
            return highlighter;
        }

        PriorityTileHighlighter GenerateTileHighlighter() {
            // Takes the last free marker. Init is called with the current actor because a reused
            // marker may belong to another actor.
            if (highlighters.Count > 0) {
                PriorityTileHighlighter priorityTileSelector = highlighters[highlighters.Count - 1];
                highlighters.RemoveAt(highlighters.Count - 1);
                priorityTileSelector.Init(this.actor);
                return priorityTileSelector;
            } else {
                GameObject requestedObject = pool.Request("PriorityTileHighlighter");
                PriorityTileHighlighter priorityTileSelector = requestedObject.GetComponent<PriorityTileHighlighter>();
                priorityTileSelector.Init(this.actor);
                return priorityTileSelector;
            }
        }

        public void Begin(Func<Tile, bool> newCondition) {
            condition = newCondition;
            Tile tileAtMousePosition = grid.ResolveTileAtWorld(mousePosition);
            if (tileAtMousePosition == null) {
                return;
            }
            
            start.x = tileAtMousePosition.Cell.x;
            start.y = tileAtMousePosition.Cell.y;
            end.x = tileAtMousePosition.Cell.x;
            end.y = tileAtMousePosition.Cell.y;
        }

        public void MoveToMousePosition(Vector3 newMousePosition) {
            mousePosition = newMousePosition;
            if (grid == null) {
                grid = TileUtils.ResolveTileGrid();
            }

            mousePosition.z = 0;
            Tile tileAtMousePosition = grid.ResolveTileAtWorld(mousePosition);
            if (tileAtMousePosition == null) {
                return;
            }

            // The cursor marker is created once, starts with the invalid tint, and is never added
            // to shownMap.
            if (firstHighlighter == null) {
                firstHighlighter = Request();
                firstHighlighter.MarkAsInvalid();
                firstHighlighter.Init(this.actor);
            }

            // While the marker is active and enabled, it is re-initialised for the actor set by
            // Show and its renderer is reactivated after an earlier Hide.
            if (firstHighlighter.isActiveAndEnabled) {
                firstHighlighter.Init(this.actor);
                firstHighlighter.ShowTile();
            }

            var centerWorldPosition = tileAtMousePosition.Cell.centerWorldPosition;
            firstHighlighter.SetPosition(centerWorldPosition);
            // The selector object itself also moves to the pointer cell's center.
            transform.position = centerWorldPosition;
        }

        public void Hide() {
            if (firstHighlighter == null) {
                return;
            }

            firstHighlighter.HideTile();
            gameObject.Deactivate();
        }

        public void Show(int newActor) {
            // The actor applies to markers requested from now on, and to the cursor marker on the
            // next pointer move.
            this.actor = newActor;
            gameObject.Activate();
        }

        public bool ContainsPriority(Tile highlighterToCheck) {
            // Only committed marks count here, not the drag preview.
            return prioritizedTiles.ContainsKey(highlighterToCheck);
        }
    }
}
