/*
 * Draws a rectangle of tile highlighters between the tile where a drag started and the tile under
 * the mouse, marking each tile buildable or not. StartZone fixes the start tile, UpdateZone moves
 * the end tile on each call, and EndZone hides everything. Highlighters that leave the rectangle
 * are hidden and kept for reuse; new ones come from the PrefabManager only when none are waiting.
 * With linearSelection set, the rectangle locks to one row or column once the drag moves.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game
{
	internal class ZoneSelector : AcademiaComponent
	{
		[SerializeField]
		private PrefabManager pool;

		[SerializeField]
		private string referenceCameraName;

		[SerializeField]
		private bool linearSelection;

		/// <summary>
		/// Holds highlighters hidden by this selector and ready for reuse. Request takes them from
		/// the end.
		/// </summary>
		private readonly SimpleList<TileHighlighter> hiddenList = new SimpleList<TileHighlighter>();
		private readonly Dictionary<Tile, TileHighlighter> shownMap = new Dictionary<Tile, TileHighlighter>();
		private readonly IntVector2 start = new IntVector2();
		private readonly IntVector2 end = new IntVector2();
		private readonly IntVector2 previousEnd = new IntVector2();
		private readonly IntVector2 min = new IntVector2();
		private readonly IntVector2 max = new IntVector2();
		private readonly SimpleList<Tile> hideList = new SimpleList<Tile>();

		private Camera referenceCamera;
		private TileGrid grid;
		private Color highlighterColor;
		private string layer;
		private string zoneTypeId;
		private ZoneManager zoneManager;
		private string dimensionChangeSignalName;
		private Signal dimensionChangeSignal;
		private int linearDirection;

		private const int UNDETERMINED = 0;
		private const int HORIZONTAL = 1;
		private const int VERTICAL = 2;

		private void Awake()
		{
			Assertion.AssertNotNull(pool);
			Assertion.AssertNotEmpty(referenceCameraName);

			referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
		}

		private void Start()
		{
			grid = TileUtils.Grid;
		}

		/// <summary>
		/// Clears the previous selection before reading the mouse. If the mouse is over no tile, it
		/// returns early and leaves start and end from the last zone.
		/// </summary>
		public void StartZone(Color highlighterColor, string layer, string dimensionChangeSignalName, string zoneTypeId = null)
		{
			this.highlighterColor = highlighterColor;
			this.layer = layer;
			this.zoneTypeId = zoneTypeId;
			if (string.IsNullOrEmpty(dimensionChangeSignalName))
			{
				dimensionChangeSignal = null;
			}
			else
			{
				dimensionChangeSignal = GameSignals.GetSignal(dimensionChangeSignalName);
			}

			Clear();

			var position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
			position.z = 0.0f;
			var tile = grid.ResolveTileAtWorld(position);
			if (tile == null)
			{
				return;
			}

			if (linearSelection)
			{
				linearDirection = UNDETERMINED;
			}

			var cell = tile.Cell;
			start.x = cell.x;
			start.y = cell.y;
			end.x = cell.x;
			end.y = cell.y;
			previousEnd.Set(end);

			UpdateView();
		}

		/// <summary>
		/// The direction is judged from the end stored by the previous call, so it locks one call
		/// after the drag first leaves the start tile, and a change in x wins over y. For example,
		/// with start (3,4), a call over (5,6) sets end (5,6) with the direction still open. A
		/// later call over (7,2) then picks HORIZONTAL and sets end (7,4).
		/// </summary>
		public void UpdateZone()
		{
			var position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
			position.z = 0.0f;
			var tile = grid.ResolveTileAtWorld(position);
			if (tile == null)
			{
				return;
			}

			if (linearSelection && linearDirection == UNDETERMINED)
			{
				if (start.Equals(end) == false)
				{
					if (start.x != end.x)
					{
						linearDirection = HORIZONTAL;
					}
					else if (start.y != end.y)
					{
						linearDirection = VERTICAL;
					}
				}
			}

			var cell = tile.Cell;
			if (linearSelection && linearDirection != UNDETERMINED)
			{
				switch (linearDirection)
				{
					case HORIZONTAL:
						end.x = cell.x;
						end.y = start.y;
						break;
					case VERTICAL:
						end.x = start.x;
						end.y = cell.y;
						break;
				}
			}
			else
			{
				end.x = cell.x;
				end.y = cell.y;
			}

			// The dimension signal, if any, fires only when the end tile actually changes.
			if (previousEnd.Equals(end) == false)
			{
				dimensionChangeSignal?.Dispatch();
			}

			previousEnd.Set(end);

			UpdateView();
		}

		public void EndZone()
		{
			Clear();
		}

		private void Clear()
		{
			foreach(KeyValuePair<Tile, TileHighlighter> pair in shownMap)
			{
				pair.Value.HideTile();
				hiddenList.Add(pair.Value);
			}
			shownMap.Clear();
		}

		/// <summary>
		/// Shows every tile of the min–max rectangle, then hides any shown tile now outside it.
		/// Keys go into hideList and are removed after the loop, because a Dictionary cannot be
		/// changed while it is being enumerated.
		/// </summary>
		private void UpdateView()
		{
			UpdateMinMax();
			for (var x = min.x; x <= max.x; x++)
			{
				for (var y = min.y; y <= max.y; y++)
				{
					ShowTile(x, y);
				}
			}

			foreach (KeyValuePair<Tile, TileHighlighter> pair in shownMap)
			{
				if (!Contains(pair.Key))
				{
					pair.Value.HideTile();
					hiddenList.Add(pair.Value);
					hideList.Add(pair.Key);
				}
			}
			for (var i = 0; i < hideList.Count; i++)
			{
				shownMap.Remove(hideList[i]);
			}
			hideList.Clear();
		}

		public IntVector2 Min => min;

		public IntVector2 Max => max;

		public bool LinearSelection
		{
			get => linearSelection;
			set => linearSelection = value;
		}

		private void UpdateMinMax()
		{
			min.x = Mathf.Min(start.x, end.x);
			min.y = Mathf.Min(start.y, end.y);
			max.x = Mathf.Max(start.x, end.x);
			max.y = Mathf.Max(start.y, end.y);
		}

		/// <summary>
		/// All four bounds are inclusive.
		/// </summary>
		private bool Contains(Tile tile)
		{
			var cell = tile.Cell;
			if (cell.x < min.x)
			{
				return false;
			}
			if (cell.x > max.x)
			{
				return false;
			}
			if (cell.y < min.y)
			{
				return false;
			}
			if (cell.y > max.y)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A tile that is already shown keeps its highlighter and state. The colour is set before
		/// marking so that MarkAsValid applies it. Without a layer every tile is valid; otherwise
		/// the tile must pass both TileLayers.CanBuild and IsZoneAllowed.
		/// </summary>
		private void ShowTile(int x, int y)
		{
			var tile = grid.GetTile(x, y);
			TileHighlighter highlighter;
			if (shownMap.TryGetValue(tile, out highlighter))
			{
				return;
			}

			highlighter = Request();
			highlighter.HideCharacterSlot();
			highlighter.SetPosition(tile.Cell.centerWorldPosition);
			var color = highlighterColor;
			color.a = 0.65882355f;
			highlighter.SetColor(color);

			if (string.IsNullOrEmpty(layer))
			{
				highlighter.MarkAsValid();
			}
			else if (TileLayers.CanBuild(layer, tile) && IsZoneAllowed(tile))
			{
				highlighter.MarkAsValid();
			}
			else
			{
				highlighter.MarkAsInvalid();
			}

			highlighter.ShowTile();

			shownMap[tile] = highlighter;
		}

		/// <summary>
		/// Allowed when no zone type was given or the tile has no zone. Otherwise the zone manager,
		/// fetched on first need, decides whether the tile's zone matches.
		/// </summary>
		private bool IsZoneAllowed(Tile tile)
		{
			if (string.IsNullOrEmpty(zoneTypeId))
			{
				return true;
			}

			if (tile.Zone == null)
			{
				return true;
			}

			if (zoneManager == null)
			{
				zoneManager = QueryManager.Query<GetZoneManager, ZoneManager>(null);
				Assertion.AssertNotNull(zoneManager);
			}

			return zoneManager.IsSameZone(tile.Zone, zoneTypeId);
		}

		/// <summary>
		/// Reused highlighters skip PrepareView, which runs only for newly requested ones.
		/// </summary>
		private TileHighlighter Request()
		{
			if (hiddenList.Count > 0)
			{
				var tile = hiddenList[hiddenList.Count - 1];
				hiddenList.RemoveAt(hiddenList.Count - 1);
				return tile;
			}

			var highlighter = pool.Request("ZoneTileHighlighter").GetComponent<TileHighlighter>();
			highlighter.PrepareView();
			return highlighter;
		}

		/// <summary>
		/// Any invalid shown tile makes the whole zone invalid. With nothing shown, the result is
		/// true.
		/// </summary>
		public bool IsValid()
		{
			foreach (KeyValuePair<Tile, TileHighlighter> pair in shownMap)
			{
				if (!pair.Value.Valid)
				{
					return false;
				}
			}
			return true;
		}
	}
}
