/*
 * A pooled tile overlay that snaps to world-grid cells, tints itself for a valid or invalid state,
 * and shows or hides its tile and character-slot sprites. The grid is fetched in Start. If it is
 * still missing, MoveTo fetches it instead of moving. Recycle hands the object back through its
 * SwarmItem.
 */
using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(SwarmItem))]
	internal class TileHighlighter : AcademiaComponent
	{
		[SerializeField]
		private PackedSprite sprite;

		[SerializeField]
		private TileQuad view;

		[SerializeField]
		private Color validColor = ColorUtils.WHITE;

		[SerializeField]
		private Color invalidColor = ColorUtils.WHITE;

		[SerializeField]
		private PackedSprite characterSlotView;

		private readonly IntVector2 layoutPosition = new IntVector2();

		private WorldGrid grid;

		private Transform selfTransform;

		private bool valid;

		private SwarmItem swarm;

		private int tileFlag;

		private void Awake()
		{
			Assertion.AssertNotNull(sprite);
			Assertion.AssertNotNull(view);
			Assertion.AssertNotNull(characterSlotView);
			HideTile();
			selfTransform = transform;
			swarm = GetComponent<SwarmItem>();
			Assertion.AssertNotNull(swarm);
		}

		private void Start()
		{
			ResolveGrid();
		}

		private void ResolveGrid()
		{
			grid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
		}

		public void Init(int tileFlag)
		{
			this.tileFlag = tileFlag;
		}

		public void PrepareView()
		{
			sprite.Prepare();
		}

		public void MarkAsValid()
		{
			valid = true;
			view.Color = validColor;
		}

		public void MarkAsInvalid()
		{
			valid = false;
			view.Color = invalidColor;
		}

		/// <summary>
		/// A call made without a grid only resolves the grid and leaves the position unchanged. The
		/// z value is flattened before the position snaps to the cell center.
		/// </summary>
		public void MoveTo(Vector3 position)
		{
			if (grid == null)
			{
				ResolveGrid();
				return;
			}
			position.z = 0.0f;
			selfTransform.position = grid.GetCellCenterAtPosition(position);
		}

		public void MoveTo(int x, int y)
		{
			if (grid == null)
			{
				ResolveGrid();
				return;
			}
			selfTransform.position = grid.GetTileCenterWorldPosition(x, y);
		}

		public void SetPosition(Vector3 position)
		{
			selfTransform.position = position;
		}

		public void ShowTile()
		{
			view.gameObject.Activate();
		}

		public void HideTile()
		{
			view.gameObject.Deactivate();
		}

		/// <summary>
		/// Only stores the colour. The view picks it up on the next MarkAsValid, which is why
		/// ZoneSelector calls this before marking.
		/// </summary>
		public void SetColor(Color color)
		{
			validColor = color;
		}

		public void SetStateColors(Color newInvalidColor, Color newValidColor)
		{
			invalidColor = newInvalidColor;
			validColor = newValidColor;
		}

		public bool Valid => valid;

		/// <summary>
		/// Returns the same instance that SetLayoutPosition updates, so anyone holding it sees
		/// later changes.
		/// </summary>
		public IntVector2 LayoutPosition => layoutPosition;

		public int TileFlag => tileFlag;

		public void SetLayoutPosition(int x, int y)
		{
			layoutPosition.Set(x, y);
		}

		public void Recycle()
		{
			swarm.Recycle();
		}

		public void ShowCharacterSlot()
		{
			characterSlotView.gameObject.Activate();
		}

		public void HideCharacterSlot()
		{
			characterSlotView.gameObject.Deactivate();
		}
	}
}
