/*
 * Draws one zone link as a LineRenderer path from a start tile to a destination zone's center
 * tile. Init stores the endpoints, then asks a signal listener to fill the shared A* path using
 * reachability rules for either students or structure blockers only. The resulting tile centers
 * become the line's points.
 */
using Common;
using Common.Query;
using ShadowStar.AStar;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
	public class ZoneLinkLineView : AcademiaComponent {

		[SerializeField]
		private LineRenderer lineRenderer;

		/// <summary>
		/// Reused on every Init and handed to the RESOLVE_PATH listener to fill. It is read back
		/// straight after Dispatch.
		/// </summary>
		private readonly AStarPath<Tile> zonePath = new AStarPath<Tile>();
		private readonly List<Vector3> positionList = new List<Vector3>(20);

		private SwarmItem swarm;

		private Zone startZone;
		private Tile startZoneTile;
		private Zone destinationZone;

		private void Awake() {
			Assertion.AssertNotNull(lineRenderer);
			// Starts with a default color; callers such as the line view manager override it with
			// SetColor.
			SetColor(ColorUtils.Parse("#e7ff20"));
			// Must run before Init or Recycle, because both depend on the SwarmItem on this
			// GameObject.
			swarm = GetComponent<SwarmItem>();
			Assertion.AssertNotNull(swarm);
		}

		public void SetColor(Color color) {
			lineRenderer.startColor = color;
			lineRenderer.endColor = color;
		}

		public void Init(Zone startZone, Tile startZoneTile, Zone destinationZone, bool isStudentAgent) {
			this.startZone = startZone;
			Assertion.AssertNotNull(this.startZone);
			this.startZoneTile = startZoneTile;
			Assertion.AssertNotNull(this.startZoneTile);
			this.destinationZone = destinationZone;
			Assertion.AssertNotNull(this.destinationZone);
			ResolvePath(isStudentAgent);
		}

		private void ResolvePath(bool isStudentAgent) {
			Tile goalTile = TileUtils.Grid.GetTile(destinationZone.Center);

			var resolvePathSignal = GameSignals.RESOLVE_PATH;
			resolvePathSignal.ClearParameters();
			resolvePathSignal.AddParameter("Path", zonePath);
			resolvePathSignal.AddParameter("Start", startZoneTile);
			resolvePathSignal.AddParameter("Destination", goalTile);
			// Student agents get student walkability rules; otherwise only structure blockers stop
			// the path.
			Reachability<Tile> reachability = isStudentAgent ? StudentReachability.Instance : StructureBlockerOnlyReachability.Instance;
			resolvePathSignal.AddParameter("Reachability", reachability);
			resolvePathSignal.Dispatch();

			ResolvePositions(startZoneTile, goalTile);
		}

		private void ResolvePositions(Tile startTile, Tile goalTile) {
			// The list is reused, so it is cleared first; ToArray below copies it into a new array
			// for the renderer.
			positionList.Clear();
			positionList.Add(startTile.Cell.centerWorldPosition);
			if (zonePath.Reachable) {
				AddPathPoints();
			} else {
				// When the destination is unreachable, the goal center is appended after the path
				// points, so the line still ends at the destination zone.
				AddPathPoints();
				positionList.Add(goalTile.Cell.centerWorldPosition);
			}
			SetPositions(positionList.ToArray());
		}

		private void AddPathPoints() {
			// Rewinds the path cursor before walking it, so the same path can be read again after
			// each resolve.
			zonePath.RestartPath();
			while (zonePath.HasMorePath()) {
				positionList.Add(zonePath.NextPath().Cell.centerWorldPosition);
			}
		}

		private void SetPositions(Vector3[] positions) {
			// Sets the count before the positions, so the renderer draws exactly the points of
			// this path.
			lineRenderer.positionCount = positions.Length;
			lineRenderer.SetPositions(positions);
		}

		public void Recycle() {
			swarm.Recycle();
		}

		public Zone StartZone {
			get { return startZone; }
		}

		public Zone DestinationZone {
			get { return destinationZone; }
		}

		public int SortingOrder {
			get { return lineRenderer.sortingOrder; }
			set { lineRenderer.sortingOrder = value; }
		}

	}
}
