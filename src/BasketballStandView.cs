/*
 * Sets up the sprite of a basketball stand two tiles wide and two tiles tall, pivoted at its
 * bottom center. The UV corners come from the shared Bodies texture and are resolved once for all
 * instances, guarded by a static flag. Recycle releases the sprite handle.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using Unity.Mathematics;
using Entity = Unity.Entities.Entity;

namespace Game
{
	public class BasketballStandView : AcademiaComponent
	{
		[SerializeField]
		private SpriteHandleWrapper handle;
		private static Vector2 BOTTOM_LEFT;
		private static Vector2 UPPER_RIGHT;
		private static readonly float2 BOTTOM_CENTER_PIVOT = new float2(0.5f, 0f);
		private static bool UVS_RESOLVED;
		public void Init()
		{
			Assertion.AssertNotNull(handle);
			if (!UVS_RESOLVED)
			{
				ResolveUvs();
				UVS_RESOLVED = true;
			}
			float sizeXAndY = TileUtils.Grid.TileWorldWidth * 2f;
			handle.Init(sizeXAndY, sizeXAndY, BOTTOM_LEFT, UPPER_RIGHT, default(float2), default(float2), BOTTOM_CENTER_PIVOT, 0f, Maybe<Entity>.Nothing);
		}
		private static void ResolveUvs()
		{
			TiledTexture tiledTexture = TiledTexturePool.GetTiledTexture("Bodies");
			BOTTOM_LEFT = tiledTexture.GetUvs("BasketballStandMin")[0];
			UPPER_RIGHT = tiledTexture.GetUvs("BasketballStandMax")[3];
		}
		public void Recycle()
		{
			handle.Release();
		}
	}
}
