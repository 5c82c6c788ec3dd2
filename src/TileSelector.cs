/*
 * A single cursor marker that snaps to the world-grid cell under the mouse, records that cell's
 * coordinate and tints itself valid or invalid. It starts hidden. SHOW_TILE_SELECTOR and
 * HIDE_TILE_SELECTOR, registered with the signal integrity handler in Awake, show and hide it.
 */
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game
{
	internal class TileSelector : AcademiaComponent
	{
		[SerializeField]
		private SignalIntegrityHandler signalIntegrity;

		[SerializeField]
		private SpriteRenderer view;

		[SerializeField]
		private string referenceCameraName;

		[SerializeField]
		private Color validColor = ColorUtils.WHITE;

		[SerializeField]
		private Color invalidColor = ColorUtils.WHITE;

		private readonly IntVector2 currentPosition = new IntVector2();

		private WorldGrid grid;
		private Camera referenceCamera;

		private Transform selfTransform;

		private bool valid;

		private void Awake()
		{
			Assertion.AssertNotNull(signalIntegrity);
			Assertion.AssertNotNull(view);
			Assertion.AssertNotEmpty(referenceCameraName);

			referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
			selfTransform = transform;

			Hide();

			signalIntegrity.Add(GameSignals.SHOW_TILE_SELECTOR, ShowBySignal);
			signalIntegrity.Add(GameSignals.HIDE_TILE_SELECTOR, HideBySignal);
		}

		private void ShowBySignal(ISignalParameters parameters)
		{
			Show();
		}

		public void Show()
		{
			view.gameObject.Activate();
		}

		private void HideBySignal(ISignalParameters parameters)
		{
			Hide();
		}

		public void Hide()
		{
			view.gameObject.Deactivate();
		}

		/// <summary>
		/// Until the world grid is found, a call only queries for it and returns without moving.
		/// After that, the mouse is mapped through the named camera and z is zeroed. The marker
		/// then snaps to the cell center, and the coordinate is copied into currentPosition.
		/// </summary>
		public void MoveToMousePosition()
		{
			if (grid == null)
			{
				grid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
				return;
			}

			var position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
			position.z = 0.0f;
			selfTransform.position = grid.GetCellCenterAtPosition(position);
			var coordinate = grid.GetWorldCoordinate(position);
			currentPosition.x = coordinate.x;
			currentPosition.y = coordinate.y;
		}

		/// <summary>
		/// Returns the same instance every time, which MoveToMousePosition updates in place.
		/// </summary>
		public IntVector2 CurrentPosition => currentPosition;

		public bool Valid => valid;

		public void MarkAsValid()
		{
			valid = true;
			view.color = validColor;
		}

		public void MarkAsInvalid()
		{
			valid = false;
			view.color = invalidColor;
		}
	}
}
