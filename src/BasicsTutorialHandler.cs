/*
 * Turns game signals from the build, zone and object panels into tutorial step signals, and checks
 * whether the player has built a fixed 5 by 5 office room covering tiles 59–63 by 22–26. The tab
 * and selector handlers only compare a name parameter and re-dispatch a tutorial signal. Creating
 * or merging a zone starts a search of the office zones for one that covers exactly that square.
 * Each added object goes through the wall, door, floor and office-furniture checks, which scan the
 * grid in and around the square; the furniture check keeps three flags across calls and fires once
 * all of them are set.
 */
using Common;
using Common.Collection;
using Common.Query;
using Common.Signal;
using System;
using Unity.Collections;
using Unity.Jobs;
using Vector3 = UnityEngine.Vector3;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
	public class BasicsTutorialHandler : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Scratch position shared by IsValidZone; each corner test overwrites it with Set before
		/// calling Contains.
		/// </summary>
		private readonly Common.Math.IntVector2 zonePos = new Common.Math.IntVector2();

		private const string ADMIN_TAB = "Admin";
		private const string OFFICE_ZONE = "OfficeZone";
		private static readonly Vector2Int MIN_ZONE_POS = new Vector2Int(59, 22);
		private static readonly Vector2Int MAX_ZONE_POS = new Vector2Int(63, 26);
		/// <summary>
		/// Inclusive tile span of the office square, used to test where furniture was placed.
		/// </summary>
		private static readonly IntAabb2 ZONE_BOUNDS = new IntAabb2(new Unity.Mathematics.int2(MIN_ZONE_POS.x, MIN_ZONE_POS.y),
			new Unity.Mathematics.int2(MAX_ZONE_POS.x, MAX_ZONE_POS.y));
		/// <summary>
		/// Fetched on the first zone signal and reused after that; if the query returns null, the
		/// field stays null and the next signal queries again.
		/// </summary>
		private Common.SimpleList<Zone> officeZones;

		private const string WALLS_TAB = "Walls";
		private const string DOORS_TAB = "Doors";
		private const string FLOORS_TAB = "Floors";

		private const string BRICK_WALL_TASK = "BrickWallTask";
		private const string BRICK_WALL = "BrickWall";
		private const string DOOR_TASK = "DoorTask";
		private const string CONCRETE_TILE = "ConcreteTile";
		private const string CONCRETE_TILE_TASK = "ConcreteTileTask";

		/// <summary>
		/// Set once a matching item lands inside the square and never cleared, so removing the item
		/// later does not undo the step.
		/// </summary>
		private bool adminTablePlaced;
		private bool faxPlaced;
		private bool fileCabinetPlaced;
		private const string OFFICE_TAB = "Office";

		protected override void Awake()
		{
			base.Awake();

			AddSignalListener(GameSignals.REFRESH_ZONES_PANEL, OnZoneTabSelected);
			AddSignalListener(GameSignals.CHANGE_POINTER_BEHAVIOUR, OnBuildSelectorSelected);
			AddSignalListener(GameSignals.ZONE_CREATED, CheckOfficeZone);
			AddSignalListener(GameSignals.ZONE_MERGED, CheckOfficeZone);

			AddSignalListener(GameSignals.REFRESH_BUILD_PANEL, OnBuildTabSelected);
			AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);

			AddSignalListener(GameSignals.REFRESH_OBJECTS_PANEL, OnObjectsTabSelected);

			AddSignalListener(GameSignals.DEPARTMENT_SUBJECT_SELECTED, OnDepartmentSubjectSelected);
		}

		private static void OnZoneTabSelected(ISignalParameters parameters)
		{
			string name = parameters.GetParameter("Name") as string;

			if (ADMIN_TAB.EqualsFast(name))
			{
				GameSignals.ADMIN_SELECTED.Dispatch();
			}
		}

		private static void OnBuildSelectorSelected(ISignalParameters parameters)
		{
			if (!parameters.HasParameter("TileItemId"))
			{
				return;
			}
			var item = parameters.GetParameter("TileItemId") as string;

			if (OFFICE_ZONE.EqualsFast(item))
			{
				GameSignals.ZONE_OFFICE_SELECTED.Dispatch();
			}
		}

		private void CheckOfficeZone(ISignalParameters parameters)
		{
			// Office zones are only queried while the cached list is null, so later zone signals
			// reuse the first list.
			if (this.officeZones == null)
			{
				var query = QuerySystem.Start("GetZonesOfType");
				query.AddParameter("ZoneType", ZoneType.OFFICE.Id);
				officeZones = QuerySystem.Complete<SimpleList<Zone>>(query);
			}

			if (officeZones == null || officeZones.Count == 0)
			{
				return;
			}

			// Takes the first office zone that passes IsValidZone and stops looking.
			Maybe<Zone> validZone = ResolveValidOfficeZone();
			if (validZone.HasValue)
			{
				GameSignals.OFFICE_ZONE_CREATED.Dispatch();
			}
		}

		private Maybe<Zone> ResolveValidOfficeZone()
		{
			for (int i = 0; i < this.officeZones.Count; i++)
			{
				var zone = this.officeZones[i];
				if (IsValidZone(zone))
				{
					return new Maybe<Zone>(zone);
				}
			}

			return Maybe<Zone>.Nothing;
		}

		/// <summary>
		/// A zone is valid when it contains all four corners (59,22), (63,22), (59,26) and (63,26)
		/// and its bounding box size is 5 by 5. A zone that contains the corners but has a
		/// different bounding size is rejected.
		/// </summary>
		private bool IsValidZone(Zone zone)
		{
			this.zonePos.Set(MIN_ZONE_POS.x, MIN_ZONE_POS.y);
			if (!zone.Contains(this.zonePos))
			{
				return false;
			}

			this.zonePos.Set(MAX_ZONE_POS.x, MIN_ZONE_POS.y);
			if (!zone.Contains(this.zonePos))
			{
				return false;
			}

			this.zonePos.Set(MIN_ZONE_POS.x, MAX_ZONE_POS.y);
			if (!zone.Contains(this.zonePos))
			{
				return false;
			}

			this.zonePos.Set(MAX_ZONE_POS.x, MAX_ZONE_POS.y);
			if (!zone.Contains(this.zonePos))
			{
				return false;
			}

			var bounds = zone.BoundingBox.BoundsSize;
			return (bounds.x == 5) && (bounds.y == 5);
		}

		private static void OnBuildTabSelected(ISignalParameters parameters)
		{
			var name = parameters.GetParameter("Name") as string;
			// These are separate tests rather than else-if, but the three tab names differ, so at
			// most one signal fires.
			if (WALLS_TAB.EqualsFast(name))
			{
				GameSignals.WALLS_TAB_SELECTED.Dispatch();
			}
			if (DOORS_TAB.EqualsFast(name))
			{
				GameSignals.DOORS_TAB_SELECTED.Dispatch();
			}
			if (FLOORS_TAB.EqualsFast(name))
			{
				GameSignals.FLOORS_TAB_SELECTED.Dispatch();
			}
		}

		private void OnObjectAdded(ISignalParameters parameters)
		{
			// Every check runs for every added object; each one returns early unless the object's
			// tile id is the task id it watches.
			var objectData = parameters.GetParameter("ObjectData") as ObjectData;
			CheckWalls(objectData);
			CheckDoor(objectData);
			CheckFloors(objectData);
			CheckOfficeObjects(objectData);
		}

		private static void CheckWalls(ObjectData objectData)
		{
			if (!objectData.TileData.Id.EqualsFast(BRICK_WALL_TASK))
			{
				return;
			}

			if (AreAllWallsBuilt())
			{
				GameSignals.TUTORIAL_WALLS_BUILT.Dispatch();
			}
		}

		/// <summary>
		/// Checks the ring one tile outside the square: x 58–64 and y 21–27. The bottom row y=21
		/// skips halfPoint (58+64)/2 = 61, which is the door gap. The columns at x 58 and x 64
		/// cover y 22–27, including the top corners, so the top row y=27 only needs x 59–63.
		/// </summary>
		private static bool AreAllWallsBuilt()
		{
			var min = new Unity.Mathematics.int2(MIN_ZONE_POS.x - 1, MIN_ZONE_POS.y - 1);
			var max = new Unity.Mathematics.int2(MAX_ZONE_POS.x + 1, MAX_ZONE_POS.y + 1);
			int halfPoint = (min.x + max.x) / 2;
			TileGrid grid = TileUtils.Grid;
			for (int i = min.x; i <= max.x; i++)
			{
				if (i == halfPoint)
				{
					continue;
				}

				var tile = grid.GetTile(i, min.y);
				if (!HasBrickWallRequested(tile))
				{
					return false;
				}
			}

			for (int i = min.y + 1; i <= max.y; i++)
			{
				var tile = grid.GetTile(min.x, i);
				if (!HasBrickWallRequested(tile))
				{
					return false;
				}
			}

			for (int i = min.x + 1; i <= max.x - 1; i++)
			{
				var tile = grid.GetTile(i, max.y);
				if (!HasBrickWallRequested(tile))
				{
					return false;
				}
			}

			for (int i = min.y + 1; i <= max.y; i++)
			{
				var tile = grid.GetTile(max.x, i);
				if (!HasBrickWallRequested(tile))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A tile counts when its Structures layer holds either a finished brick wall or a pending
		/// brick wall task.
		/// </summary>
		private static bool HasBrickWallRequested(Tile tile)
		{
			return HasBrickWall(tile) || HasBrickWallTask(tile);
		}

		private static bool HasBrickWall(Tile tile)
		{
			var wall = tile.GetItem("Structures");
			if (wall == null)
			{
				return false;
			}

			return wall.Data.Id.EqualsFast(BRICK_WALL);
		}

		private static bool HasBrickWallTask(Tile tile)
		{
			var wall = tile.GetTaskItem("Structures");
			if (wall == null)
			{
				return false;
			}

			return wall.Data.Id.EqualsFast(BRICK_WALL_TASK);
		}

		private static void CheckDoor(ObjectData objectData)
		{
			if (!DOOR_TASK.EqualsFast(objectData.TileData.Id))
			{
				return;
			}

			// Uses the same ring and midpoint as AreAllWallsBuilt, so the door counts only when
			// its minimum position is (61, 21), the gap left in the bottom wall row.
			var min = new Unity.Mathematics.int2(MIN_ZONE_POS.x - 1, MIN_ZONE_POS.y - 1);
			var max = new Unity.Mathematics.int2(MAX_ZONE_POS.x + 1, MAX_ZONE_POS.y + 1);
			int halfPoint = (min.x + max.x) / 2;
			if (objectData.MinPos.x == halfPoint && objectData.MinPos.y == min.y)
			{
				GameSignals.TUTORIAL_DOOR_BUILT.Dispatch();
			}
		}

		private static void CheckFloors(ObjectData objectData)
		{
			if (!objectData.TileData.Id.EqualsFast(CONCRETE_TILE_TASK))
			{
				return;
			}

			if (AreAllFloorsBuilt())
			{
				GameSignals.TUTORIAL_FLOORS_BUILT.Dispatch();
			}
		}

		/// <summary>
		/// Every tile of the 5 by 5 square, 25 in all, must hold a concrete floor or a concrete
		/// floor task; the first tile with neither returns false.
		/// </summary>
		private static bool AreAllFloorsBuilt()
		{
			TileGrid grid = TileUtils.Grid;
			for (var yy = MIN_ZONE_POS.y; yy <= MAX_ZONE_POS.y; yy++)
			{
				for (var xx = MIN_ZONE_POS.x; xx <= MAX_ZONE_POS.x; xx++)
				{
					Tile tile = grid.GetTile(xx, yy);
					if (!HasItem(tile, "Floor", CONCRETE_TILE) && !HasTaskItem(tile, "Floor", CONCRETE_TILE_TASK))
					{
						return false;
					}
				}
			}
			return true;
		}

		private static bool HasItem(Tile tile, string layer, string objectName)
		{
			var item = tile.GetItem(layer);
			return item != null && item.Data.Id.EqualsFast(objectName);
		}
		private static bool HasTaskItem(Tile tile, string layer, string taskObjectName)
		{
			var item = tile.GetTaskItem(layer);
			return item != null && item.Data.Id.EqualsFast(taskObjectName);
		}

		private void CheckOfficeObjects(ObjectData objectData)
		{
			// Each of the three ids is tested on its own. The flag is ORed, so ContainedInOffice
			// only runs while that flag is still false.
			if (objectData.TileData.Id.EqualsFast("AdminTableTask"))
			{
				this.adminTablePlaced = this.adminTablePlaced || ContainedInOffice(objectData);

				TryDispatchCompleted();
			}
			if (objectData.TileData.Id.EqualsFast("FaxTask"))
			{
				this.faxPlaced = this.faxPlaced || ContainedInOffice(objectData);
				TryDispatchCompleted();
			}
			if (objectData.TileData.Id.EqualsFast("FileCabinetTask"))
			{
				this.fileCabinetPlaced = this.fileCabinetPlaced || ContainedInOffice(objectData);
				TryDispatchCompleted();
			}
		}

		/// <summary>
		/// Both the minimum and maximum corners of the object's footprint must lie in ZONE_BOUNDS,
		/// so an object that reaches past the square's edge does not count.
		/// </summary>
		private static bool ContainedInOffice(ObjectData objectData)
		{
			return ZONE_BOUNDS.Contains(objectData.MinPos) && ZONE_BOUNDS.Contains(objectData.MaxPos);
		}

		/// <summary>
		/// Fires on every qualifying placement once all three flags are set, so any later matching
		/// furniture task dispatches the signal again.
		/// </summary>
		private void TryDispatchCompleted()
		{
			if (this.adminTablePlaced && this.faxPlaced && this.fileCabinetPlaced)
			{
				GameSignals.OFFICE_OBJECTS_COMPLETED.Dispatch();
			}
		}

		private static void OnObjectsTabSelected(ISignalParameters parameters)
		{
			string name = parameters.GetParameter("Name") as string;

			if (OFFICE_TAB.EqualsFast(name))
			{
				GameSignals.OBJECTS_OFFICE_TAB_SELECTED.Dispatch();
			}
		}

		private static void OnDepartmentSubjectSelected(ISignalParameters parameters)
		{
			// Only the "Math" and "Science" subjects map to signals; any other subject is ignored.
			var option = parameters.GetParameterAsOption<string>("Subject");
			if (option.Equals("Math"))
			{
				GameSignals.MATH_DEPARTMENT_SELECTED.Dispatch();
			}
			else if (option.Equals("Science"))
			{
				GameSignals.SCIENCE_DEPARTMENT_SELECTED.Dispatch();
			}
		}		
	}
}
