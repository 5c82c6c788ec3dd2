/*
 * Renders a tile item as one sprite. It asks the query system for the path of the item's image
 * file, then reads and decodes the file into a new texture and sprite. It also asks the query
 * system for a sprite object and assigns the sprite and the serialized tint to that object's
 * renderer. Each call reads the file again and creates a new texture and sprite.
 */
using System.IO;
using Common;
using Common.Query;
using UnityEngine;

namespace Game
{
	[CreateAssetMenu(menuName = "Academia/TileRenderer/SimpleSpriteRenderer")]
	internal class SingleSpriteRenderer : TileRenderer
	{
		[SerializeField] private Color tintColor = ColorUtils.WHITE;

		public override void Render(TileItem tileItem)
		{
			byte[] rawBytes = File.ReadAllBytes(ResolveStreamingPath(tileItem.Data.Id));
			// The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
			// decoded image's dimensions.
			Texture2D sprite = new Texture2D(2, 2, TextureFormat.BGRA32, true);
			sprite.LoadImage(rawBytes);
			// The pivot is at the centre. At 768 pixels per unit, a 768-pixel-wide image spans one
			// world unit.
			Sprite renderedSprite = Sprite.Create(sprite, new Rect(0, 0, sprite.width, sprite.height),
				new Vector2(0.5f, 0.5f), 768f);

			SpriteRenderer spriteRenderer = GetNewEmptySprite().GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = renderedSprite;
			spriteRenderer.color = tintColor;
		}
		
		private static string ResolveStreamingPath(string tileItemId)
		{
			IQueryRequest request = QuerySystem.Start("GetTileStreamingPath");
			request.AddParameter("ID", tileItemId);
			return QuerySystem.Complete<string>(request);
		}
		
		private static GameObject GetNewEmptySprite()
		{
			IQueryRequest request = QuerySystem.Start("RequestTileObject");
			request.AddParameter("Name", "EmptySprite");
			return QuerySystem.Complete<GameObject>(request);
		}
	}
}
